/// <summary>
/// Integer pair used as a key whose equality, hash code and text use only the primary value. The
/// secondary is carried but never compared, so (3, 1) equals (3, 9). The == operator treats two
/// nulls as equal and one null as unequal. Because the primary can be changed, a key already stored
/// in a hashed collection would afterwards hash differently.
/// </summary>
internal sealed class PairKey
{
    private int primary;
    private readonly int secondary;

    public PairKey(int primary, int secondary)
    {
        SetPrimary(primary);
        this.secondary = secondary;
    }

    public int GetPrimary()
    {
        return primary;
    }

    public void SetPrimary(int value)
    {
        primary = value;
    }

    public int GetSecondary()
    {
        return secondary;
    }

    public override bool Equals(object obj)
    {
        PairKey other = obj as PairKey;
        if (ReferenceEquals(other, null))
            return false;
        return IsEqualTo(other);
    }

    public bool IsEqualTo(PairKey other)
    {
        return other.GetPrimary() == GetPrimary();
    }

    public static bool operator ==(PairKey left, PairKey right)
    {
        if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
            return ReferenceEquals(left, right);
        return left.IsEqualTo(right);
    }

    public static bool operator !=(PairKey left, PairKey right)
    {
        return !(left == right);
    }

    public override int GetHashCode()
    {
        return GetPrimary().GetHashCode();
    }

    public override string ToString()
    {
        return GetPrimary().ToString();
    }
}
