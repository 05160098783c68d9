/// <summary>
/// Value node of kind 16 holding any object (the node NodeFactory makes for object, generic and
/// unmatched types).
/// </summary>
internal sealed class ArraySource : ValueNode
{
    private object value;

    public object GetRawValue()
    {
        return value;
    }

    public override object GetValue()
    {
        return GetRawValue();
    }

    public override void SetValue(object value)
    {
        this.value = value;
    }

    public override int GetKind()
    {
        return 16;
    }

    public override ValueNode CopyFrom(ValueNode source)
    {
        SetValueType(source.GetValueType());
        SetValue(source.GetValue());
        return this;
    }

    public override ValueNode Clone()
    {
        ArraySource clone = new ArraySource();
        clone.SetValue(value);
        clone.SetValueType(GetValueType());
        return clone;
    }
}
