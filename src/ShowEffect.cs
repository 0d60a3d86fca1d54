/// <summary>
/// Three values, 0 to 2; BASIC, not NONE, is the default.
/// </summary>
public enum ShowEffect
{
    BASIC,
    FULLSCREEN,
    NONE
}
