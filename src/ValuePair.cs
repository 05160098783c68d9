/// <summary>
/// An immutable pair of two values.
/// </summary>
internal sealed class ValuePair<TFirst, TSecond>
{
    private readonly TFirst first;
    private readonly TSecond second;

    public ValuePair(TFirst first, TSecond second)
    {
        this.first = first;
        this.second = second;
    }

    public TFirst GetFirst()
    {
        return first;
    }

    public TSecond GetSecond()
    {
        return second;
    }
}
