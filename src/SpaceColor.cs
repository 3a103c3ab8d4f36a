/// <summary>
/// Colour of a placed card; Red is 0, which the anim objects test for.
/// </summary>
public enum SpaceColor
{
    Red,
    Blue
}
