/// <summary>
/// Described item that carries a plain text string.
/// </summary>
public interface ITextLabel : IDescribed
{
    string Text { get; }
}
