/// <summary>
/// Three values, 0 to 2; CLASSIC is the default.
/// </summary>
public enum MountainType
{
    CLASSIC,
    GROUP,
    CUSTOM
}
