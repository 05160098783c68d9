/// <summary>
/// Described item that exposes its content as an HTML string.
/// </summary>
public interface IHtmlText : IDescribed
{
    string Html { get; }
}
