/// <summary>
/// Colour of a placed card.
/// </summary>
public enum SpaceColor
{
    Red,
    Blue
}
