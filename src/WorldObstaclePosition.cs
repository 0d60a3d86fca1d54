/// <summary>
/// The column band of an obstacle: columns 0-1 LEFT, 2-6 CENTER, 7-8 RIGHT. NONE is the empty set,
/// so an obstacle can list several bands.
/// </summary>
[System.Flags]
public enum WorldObstaclePosition
{
    NONE = 0,
    LEFT = 1,
    CENTER = 2,
    RIGHT = 4
}
