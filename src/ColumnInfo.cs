/// <summary>
/// A local slot of a FormatDescriptor (a method body of the hidden code). Nothing reads one.
/// </summary>
internal sealed class ColumnInfo
{
}
