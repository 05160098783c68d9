/*
 * Stores one long and converts into it, either from boxed values or from other ValueNode kinds,
 * which are told apart by the number GetKind returns; this class reports 6. Clone copies both the
 * value and the value type into a new node.
 */
using System;

/// <summary>
/// Holds a 64-bit integer value.
/// </summary>
internal sealed class Int64Value : ValueNode
{
    private long longValue;

    public long GetLong()
    {
        return longValue;
    }

    public void SetValue(long value)
    {
        longValue = value;
    }

    public override object GetValue()
    {
        return GetLong();
    }

    /// <summary>
    /// Floats and doubles are cast rather than passed to Convert.ToInt64, so they truncate toward
    /// zero instead of rounding: 2.9 becomes 2 and -2.9 becomes -2. A ulong above long.MaxValue
    /// keeps its bit pattern in an unchecked context, so ulong.MaxValue becomes -1. Every other
    /// value goes through Convert.ToInt64, which throws for values it cannot convert.
    /// </summary>
    public override void SetValue(object value)
    {
        if (value is ulong lulong)
        {
            SetValue((long)lulong);
        }
        else if (value is float lfloat)
        {
            SetValue((long)lfloat);
        }
        else if (value is double ldouble)
        {
            SetValue((long)ldouble);
        }
        else
        {
            SetValue(Convert.ToInt64(value));
        }
    }

    public override ValueNode Clone()
    {
        var that = new Int64Value();
        that.SetValue(longValue);
        that.SetValueType(GetValueType());

        return that;
    }

    public override int GetKind()
    {
        return 6;
    }

    public override ValueNode CopyFrom(ValueNode that)
    {
        // The value type is copied before the switch, so if the kind is rejected below, this node
        // keeps its old value but already carries the source's value type.
        SetValueType(that.GetValueType());

        switch (that.GetKind())
        {
            // Each case casts that to the class matching its kind number; for a boolean, false
            // becomes 0 and true becomes 1.
            case 3:
                SetValue(Convert.ToByte(((BooleanValue)that).GetBool()));
                break;
            case 7:
                SetValue(((ByteValue)that).GetByte());
                break;
            case 20:
                SetValue(((Int16Value)that).GetShort());
                break;
            case 21:
                SetValue(((IntegerValue)that).GetInt());
                break;
            case 17:
                SetValue(((CharValue)that).GetSByte());
                break;
            case 18:
                SetValue(((UShortValue)that).GetUShort());
                break;
            case 22:
                SetValue(((UnsignedIntegerValue)that).GetUInt());
                break;
            case 6:
                SetValue(((Int64Value)that).GetLong());
                break;
            case 5:
                SetValue((long)((UnsignedLongValue)that).GetULong());
                break;
            case 12:
                SetValue(Convert.ToInt64(((EnumHolder)that).GetEnum()));
                break;
            case 16:
                SetValue(Convert.ToInt64(((ArraySource)that).GetRawValue()));
                break;
            case 19:
                SetValue((long)((NativeHandleValue)that).GetHandle());
                break;
            case 4:
                SetValue((long)(ulong)((NativeUIntHolder)that).GetNativeUInt());
                break;
            case 8:
                SetValue((long)((SingleValue)that).GetFloat());
                break;
            case 2:
                SetValue((long)((DoubleValueNode)that).GetDouble());
                break;
            // These listed kinds, like any unknown kind, have no conversion and throw.
            case 9:
            case 10:
            case 11:
            case 13:
            case 14:
            case 15:
            default:
                throw new ArgumentOutOfRangeException();
        }

        return this;
    }
}
