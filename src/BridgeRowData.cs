/// <summary>
/// Bridge row configuration that adds nothing to BasicRowData.
/// </summary>
public class BridgeRowData : BasicRowData
{
}
