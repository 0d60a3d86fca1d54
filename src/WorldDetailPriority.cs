/// <summary>
/// Drawn by MathUtilities.GetDetailPriority.
/// </summary>
public enum WorldDetailPriority
{
    LOW = -1,
    NORMAL = 0,
    HIGH = 1
}
