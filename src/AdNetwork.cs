/// <summary>
/// Holds one member, NONE, which is 0 and so also the default.
/// </summary>
public enum AdNetwork
{
    NONE
}
