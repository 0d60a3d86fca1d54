/// <summary>
/// Drawn by MathUtilities.GetObstaclePriority; NORMAL is the fallback set of obstacles.
/// </summary>
public enum WorldObstaclePriority
{
    LOW = -1,
    NORMAL = 0,
    HIGH = 1
}
