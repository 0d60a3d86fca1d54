/// <summary>
/// Declares no members, so its default is an unnamed zero.
/// </summary>
public enum CallType
{
}
