/// <summary>
/// Idle is zero and the default; Alert is one.
/// </summary>
public enum SemaphoreState
{
    Idle,
    Alert
}
