/// <summary>
/// Flags with one bit, BEFORE = 1; zero, the default, means it is unset.
/// </summary>
[System.Flags]
public enum WorldObstacleRowOptionPosition
{
    BEFORE = 1
}
