/// <summary>
/// Immutable start and end positions with a text, stored as given with no check that start precedes
/// end.
/// </summary>
internal sealed class IndexedLabel
{
    private readonly int _start;

    private readonly int _end;

    private readonly string _text;

    public IndexedLabel(int start, int end, string text)
    {
        _start = start;
        _end = end;
        _text = text;
    }

    public int Start()
    {
        return _start;
    }

    public int End()
    {
        return _end;
    }

    public string Text()
    {
        return _text;
    }
}
