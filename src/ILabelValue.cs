/// <summary>
/// Pairs a described label with a described value, both exposed read-only.
/// </summary>
public interface ILabelValue
{
    IDescribed Label { get; }

    IDescribedValue Value { get; }
}
