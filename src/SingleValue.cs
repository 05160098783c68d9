/*
 * Holds a single-precision float in the ValueNode family and reports kind 8. It converts objects
 * through Convert.ToSingle, and it copies from other numeric nodes by switching on their kind and
 * casting each one to its matching node type.
 */
using System;

internal sealed class SingleValue : ValueNode
{
    private float _value;

    public float GetFloat()
    {
        return _value;
    }

    public void SetValue(float value)
    {
        _value = value;
    }

    public override object GetValue()
    {
        return GetFloat();
    }

    public override void SetValue(object value)
    {
        SetValue(Convert.ToSingle(value));
    }

    /// <summary>
    /// Copies both the float and the value type into a new node.
    /// </summary>
    public override ValueNode Clone()
    {
        var copy = new SingleValue();
        copy.SetValue(_value);
        copy.SetValueType(GetValueType());
        return copy;
    }

    public override int GetKind()
    {
        return 8;
    }

    public override ValueNode CopyFrom(ValueNode source)
    {
        // The value type is taken from the source before the kind check, so it has already been
        // overwritten when an unsupported kind throws.
        SetValueType(source.GetValueType());
        switch (source.GetKind())
        {
            case 8:
                SetValue(((SingleValue)source).GetFloat());
                break;
            case 7:
                SetValue(((ByteValue)source).GetByte());
                break;
            case 20:
                SetValue(((Int16Value)source).GetShort());
                break;
            case 21:
                SetValue(((IntegerValue)source).GetInt());
                break;
            case 6:
                SetValue(((Int64Value)source).GetLong());
                break;
            case 17:
                SetValue(((CharValue)source).GetSByte());
                break;
            case 18:
                SetValue(((UShortValue)source).GetUShort());
                break;
            case 22:
                // Wide integers are rounded to the nearest float; for example, 16777217 becomes
                // 16777216.
                SetValue((float)((UnsignedIntegerValue)source).GetUInt());
                break;
            case 5:
                SetValue((float)((UnsignedLongValue)source).GetULong());
                break;
            case 2:
                SetValue((float)((DoubleValueNode)source).GetDouble());
                break;
            case 12:
                SetValue(Convert.ToSingle(((EnumHolder)source).GetEnum()));
                break;
            case 16:
                SetValue((float)((ArraySource)source).GetRawValue());
                break;
            // Any kind not listed here throws, and the float held by this node stays unchanged.
            default:
                throw new ArgumentOutOfRangeException();
        }

        // Returns this node so that calls can be chained.
        return this;
    }
}
