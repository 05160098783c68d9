/// <summary>
/// Described item naming a property path together with its format string.
/// </summary>
public interface IPropertyFormat : IDescribed
{
    string PropertyPath { get; }

    string StringFormat { get; }
}
