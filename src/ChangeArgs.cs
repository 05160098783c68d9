using DevExpress.Data;

/// <summary>
/// Column settings of the image and detail columns: besides visibility and header colour they
/// carry the column's data type, which stays Bound (none set) until a caller configures one.
/// </summary>
public class ChangeArgs : ColorSettings {
	private UnboundColumnType unboundType = UnboundColumnType.Bound;
	public UnboundColumnType GetUnboundType() {
		return unboundType;
	}
	public void ConfigureColumnDataType(UnboundColumnType unboundType) {
		this.unboundType = unboundType;
	}
}
