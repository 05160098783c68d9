/// <summary>
/// Holds a count.
/// </summary>
internal sealed class CountHolder2
{
    /// <summary>
    /// Starts at zero until SetCount is called.
    /// </summary>
    private int _count;

    public int GetCount()
    {
        return _count;
    }

    public void SetCount(int count)
    {
        _count = count;
    }
}
