/// <summary>
/// Expression node whose only state is a reference to a LabelledItem.
/// </summary>
internal sealed class LinkedItem : Expression2
{
    public LabelledItem Reference;
}
