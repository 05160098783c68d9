/// <summary>
/// Base of the interpreter's metadata records (GridFilterState, EntryRecord, IntegerStateHolder);
/// each reports its fixed kind tag.
/// </summary>
internal abstract class ByteProvider
{
    public abstract byte GetKind();
}
