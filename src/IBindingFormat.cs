/// <summary>
/// Described value that also carries a format string and a null-target text.
/// </summary>
public interface IBindingFormat : IDescribedValue
{
    string StringFormat { get; }

    string TargetNullText { get; }
}
