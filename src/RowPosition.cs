/// <summary>
/// FIRST is zero and the default; BEFORE is one.
/// </summary>
public enum RowPosition
{
    FIRST,
    BEFORE
}
