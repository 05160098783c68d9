/// <summary>
/// Expression node whose only state is a LabelledItem source.
/// </summary>
internal sealed class ValueBinding2 : Expression2
{
    public LabelledItem Source;
}
