/// <summary>
/// A row whose must rule matches is preferred: BasicRowData returns MUST, TerrainGenerator tests
/// PRIORITY, one value under two names.
/// </summary>
public enum RowRuleResult
{
    AVAILABLE,
    FORBIDDEN,
    MUST,
    PRIORITY = MUST
}
