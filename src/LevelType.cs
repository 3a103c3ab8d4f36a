/// <summary>
/// The two courses, each a map of levels.
/// </summary>
public enum LevelType
{
    Primer,
    Advance
}
