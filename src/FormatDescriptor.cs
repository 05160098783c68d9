/// <summary>
/// Holds a label, column list, row count, page size, flag byte and CountHolder2 rules as plain
/// get/set pairs with no checks. Setters keep the given array references, and HasLimitFlag reports
/// whether bit 0x04 of the flags is set.
/// </summary>
internal sealed class FormatDescriptor
{
	private string _label;
	private ColumnInfo[] _columns;
	private int _rowCount;
	private int _pageSize;
	private byte _flags;
	private CountHolder2[] _rules;

	public CountHolder2[] GetRules()
	{
		return _rules;
	}

	public void SetRules(CountHolder2[] value)
	{
		_rules = value;
	}

	public ColumnInfo[] GetColumns()
	{
		return _columns;
	}

	public void SetColumns(ColumnInfo[] value)
	{
		_columns = value;
	}

	public string GetLabel()
	{
		return _label;
	}

	public void SetLabel(string value)
	{
		_label = value;
	}

	public int GetPageSize()
	{
		return _pageSize;
	}

	public void SetPageSize(int value)
	{
		_pageSize = value;
	}

	public int GetRowCount()
	{
		return _rowCount;
	}

	public void SetRowCount(int value)
	{
		_rowCount = value;
	}

	public byte GetFlags()
	{
		return _flags;
	}

	public void SetFlags(byte value)
	{
		_flags = value;
	}

	public bool HasLimitFlag()
	{
		return (GetFlags() & (byte)0x04) != (byte)0x00;
	}
}
