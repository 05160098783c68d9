/// <summary>
/// Expression node pairing an owning expression with a component item.
/// </summary>
internal sealed class ReferenceGroup : Expression2
{
    public Expression2 Owner;

    public ComponentBase Item;
}
