/// <summary>
/// Value node holding a string. Its kind, 15, is one that no conversion accepts.
/// </summary>
internal sealed class StringNode : ValueNode
{
    private string value;

    public string GetText()
    {
        return value;
    }

    public override object GetValue()
    {
        return GetText();
    }

    public override void SetValue(object value)
    {
        this.value = (string)value;
    }

    public override int GetKind()
    {
        return 15;
    }

    public override ValueNode CopyFrom(ValueNode source)
    {
        SetValueType(source.GetValueType());
        SetValue(source.GetValue());
        return this;
    }

    public override ValueNode Clone()
    {
        StringNode clone = new StringNode();
        clone.SetValue(value);
        clone.SetValueType(GetValueType());
        return clone;
    }
}
