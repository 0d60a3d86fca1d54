/// <summary>
/// CLOSED is 0 and the default; OPENED is 1.
/// </summary>
public enum BannerState
{
    CLOSED,
    OPENED
}
