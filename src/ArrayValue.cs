using System;

/// <summary>
/// Value node holding an array. Its kind, 14, is one that no conversion accepts.
/// </summary>
internal sealed class ArrayValue : ValueNode
{
    private Array value;

    public Array GetArray()
    {
        return value;
    }

    public override object GetValue()
    {
        return GetArray();
    }

    public override void SetValue(object value)
    {
        this.value = (Array)value;
    }

    public override int GetKind()
    {
        return 14;
    }

    public override ValueNode CopyFrom(ValueNode source)
    {
        SetValueType(source.GetValueType());
        SetValue(source.GetValue());
        return this;
    }

    public override ValueNode Clone()
    {
        ArrayValue clone = new ArrayValue();
        clone.SetValue(value);
        clone.SetValueType(GetValueType());
        return clone;
    }
}
