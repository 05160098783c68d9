/// <summary>
/// Returns the label field unchanged as the item's value text.
/// </summary>
public sealed class LabelledItem : ComponentBase, INamed
{
    public string label;

    public string GetValueText()
    {
        return label;
    }
}
