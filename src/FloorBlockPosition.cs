/// <summary>
/// Nine values numbered 0 to 8, with CENTER as 0 and the default.
/// </summary>
public enum FloorBlockPosition
{
    CENTER,
    LEFT,
    RIGHT,
    TOP,
    TOP_LEFT,
    TOP_RIGHT,
    BOTTOM,
    BOTTOM_LEFT,
    BOTTOM_RIGHT
}
