/// <summary>
/// Drawn by MathUtilities.GetMountainPriority.
/// </summary>
public enum WorldMountainPriority
{
    LOW = -1,
    NORMAL = 0,
    HIGH = 1
}
