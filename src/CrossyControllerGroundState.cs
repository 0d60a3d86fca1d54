/// <summary>
/// One member, None, which is 0 and so also the default.
/// </summary>
public enum CrossyControllerGroundState
{
    None
}
