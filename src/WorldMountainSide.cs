/// <summary>
/// Bit flags: LEFT is 1, RIGHT is 2, both together are 3, and zero means neither.
/// </summary>
[System.Flags]
public enum WorldMountainSide
{
    LEFT = 1,
    RIGHT = 2
}
