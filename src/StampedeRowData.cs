/// <summary>
/// Row data for stampede rows, adding nothing to DynamicRowData.
/// </summary>
public class StampedeRowData : DynamicRowData {
	public StampedeRowData () {}
}
