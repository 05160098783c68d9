/// <summary>
/// Anything that carries a description (the labels of a summary form).
/// </summary>
public interface IDescribed
{
    string Description { get; }
}
