using PortfolioManager.Util;

/// <summary>
/// Process-wide key of a model object instance, given at construction, before any Oid exists.
/// </summary>
public sealed class TemporaryKey : TypeSafeIntKeyBase
{
    public TemporaryKey(int key) : base(key)
    {
    }
}
