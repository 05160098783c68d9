/*
 * A ValueNode that holds a native-sized unsigned integer and reports kind 4. CopyFrom takes
 * another node's value type, then casts its value from whichever node kind it reports. Clone
 * builds a new holder with the same value and value type.
 */
using System;

internal sealed class NativeUIntHolder : ValueNode
{
    private nuint unsignedValue;

    public nuint GetNativeUInt()
    {
        return unsignedValue;
    }

    public void SetValue(nuint value)
    {
        unsignedValue = value;
    }

    public override ValueNode Clone()
    {
        NativeUIntHolder clone = new NativeUIntHolder();
        clone.SetValue(unsignedValue);
        clone.SetValueType(GetValueType());
        return clone;
    }

    public override object GetValue()
    {
        return GetNativeUInt();
    }

    public override void SetValue(object value)
    {
        // Unboxing needs a boxed nuint exactly; any other boxed type throws InvalidCastException.
        SetValue((nuint)value);
    }

    public override int GetKind()
    {
        return 4;
    }

    public override ValueNode CopyFrom(ValueNode value)
    {
        // The value type is copied before the kind is checked, so an unsupported kind throws after
        // it has already changed.
        SetValueType(value.GetValueType());
        switch (value.GetKind())
        {
            case 4:
                SetValue(((NativeUIntHolder)value).GetNativeUInt());
                break;
            case 7:
                SetValue((nuint)(uint)((ByteValue)value).GetByte());
                break;
            case 21:
                // Signed values pass through ulong, so in an unchecked context -1 becomes the
                // largest nuint. On a 32-bit process the cast also keeps only the low 32 bits.
                SetValue((nuint)(ulong)((IntegerValue)value).GetInt());
                break;
            case 18:
                SetValue((nuint)(uint)((UShortValue)value).GetUShort());
                break;
            case 22:
                SetValue((nuint)((UnsignedIntegerValue)value).GetUInt());
                break;
            case 6:
                SetValue((nuint)(ulong)((Int64Value)value).GetLong());
                break;
            case 5:
                SetValue((nuint)((UnsignedLongValue)value).GetULong());
                break;
            case 16:
                SetValue((nuint)((ArraySource)value).GetRawValue());
                break;
            case 8:
                // Casting a float to ulong drops the fraction, e.g. 3.9 becomes 3.
                SetValue((nuint)(ulong)((SingleValue)value).GetFloat());
                break;
            case 12:
                SetValue((nuint)Convert.ToUInt64(((EnumHolder)value).GetEnum()));
                break;
            case 2:
                SetValue((nuint)(ulong)((DoubleValueNode)value).GetDouble());
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        return this;
    }
}
