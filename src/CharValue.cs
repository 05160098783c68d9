using System;

/// <summary>
/// Value node of kind 17 holding an sbyte.
/// </summary>
internal sealed class CharValue : ValueNode
{
    private sbyte value;

    public sbyte GetSByte()
    {
        return value;
    }

    public void SetValue(sbyte value)
    {
        this.value = value;
    }

    public override object GetValue()
    {
        return GetSByte();
    }

    public override void SetValue(object value)
    {
        SetValue(Convert.ToSByte(value));
    }

    public override int GetKind()
    {
        return 17;
    }

    public override ValueNode CopyFrom(ValueNode source)
    {
        SetValueType(source.GetValueType());
        SetValue(source.GetValue());
        return this;
    }

    public override ValueNode Clone()
    {
        CharValue clone = new CharValue();
        clone.SetValue(value);
        clone.SetValueType(GetValueType());
        return clone;
    }
}
