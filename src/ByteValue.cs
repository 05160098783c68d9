/*
 * Wraps a single byte as a value node that can be cloned, read and written as a boxed object, and
 * filled from other value nodes. SetValue unboxes each numeric type before narrowing it. CopyFrom
 * picks a conversion by the source's GetKind code. Integer casts keep only the low 8 bits unless
 * the build turns on overflow checking, so int 300 becomes 44. The Convert.ToByte paths throw
 * OverflowException when the value is out of range.
 */
using System;

internal sealed class ByteValue : ValueNode
{
    private byte _value;

    public byte GetByte()
    {
        return _value;
    }

    public void SetByte(byte value)
    {
        _value = value;
    }

    /// <summary>
    /// The copy gets both the byte and the value type, so it stands alone from this node.
    /// </summary>
    public override ValueNode Clone()
    {
        var copy = new ByteValue();
        copy.SetByte(_value);
        copy.SetValueType(GetValueType());
        return copy;
    }

    public override object GetValue()
    {
        return GetByte();
    }

    public override void SetValue(object value)
    {
        // A boxed value must be unboxed to its exact type before it can be cast, so each type is
        // tested on its own; a direct (byte)value on a boxed int would throw InvalidCastException.
        if (value is short)
            SetByte((byte)(short)value);
        else if (value is int)
            SetByte((byte)(int)value);
        else if (value is long)
            SetByte((byte)(long)value);
        else if (value is ushort)
            SetByte((byte)(ushort)value);
        else if (value is uint)
            SetByte((byte)(uint)value);
        else if (value is ulong)
            SetByte((byte)(ulong)value);
        else if (value is float)
            SetByte((byte)(float)value);
        else if (value is double)
            SetByte((byte)(double)value);
        else
            SetByte(Convert.ToByte(value));
    }

    public override int GetKind()
    {
        // Kind 7 is the code that CopyFrom's own case 7 matches, so a ByteValue source is copied
        // directly.
        return 7;
    }

    public override ValueNode CopyFrom(ValueNode other)
    {
        // The value type is set before the switch, so it has already changed if an unknown kind
        // throws.
        SetValueType(other.GetValueType());
        switch (other.GetKind())
        {
            case 3:
                // Convert.ToByte on a bool gives 1 for true and 0 for false.
                SetByte(Convert.ToByte(((BooleanValue)other).GetBool()));
                break;
            case 7:
                SetByte(((ByteValue)other).GetByte());
                break;
            case 20:
                SetByte((byte)((Int16Value)other).GetShort());
                break;
            case 21:
                SetByte((byte)((IntegerValue)other).GetInt());
                break;
            case 6:
                SetByte((byte)((Int64Value)other).GetLong());
                break;
            case 17:
                SetByte((byte)((CharValue)other).GetSByte());
                break;
            case 12:
                SetByte(Convert.ToByte(((EnumHolder)other).GetEnum()));
                break;
            case 2:
                SetByte((byte)((DoubleValueNode)other).GetDouble());
                break;
            case 8:
                SetByte((byte)((SingleValue)other).GetFloat());
                break;
            case 19:
                // The handle is narrowed to int first and then to byte.
                SetByte((byte)(int)((NativeHandleValue)other).GetHandle());
                break;
            case 4:
                SetByte((byte)(uint)((NativeUIntHolder)other).GetNativeUInt());
                break;
            case 18:
                SetByte((byte)((UShortValue)other).GetUShort());
                break;
            case 22:
                SetByte((byte)((UnsignedIntegerValue)other).GetUInt());
                break;
            case 5:
                SetByte((byte)((UnsignedLongValue)other).GetULong());
                break;
            case 16:
                SetByte(Convert.ToByte(((ArraySource)other).GetRawValue()));
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        // Returning this lets the call be chained.
        return this;
    }
}
