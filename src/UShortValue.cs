using System;

internal sealed class UShortValue : ValueNode
{
    private ushort storedValue;

    public ushort GetUShort()
    {
        return storedValue;
    }

    public void SetValue(ushort value)
    {
        storedValue = value;
    }

    public override object GetValue()
    {
        return GetUShort();
    }

    /// <summary>
    /// Numeric inputs use unchecked casts, so out-of-range values wrap rather than fail. For
    /// example, the int 70000 stores 4464, and -1 stores 65535. Float and double values are
    /// truncated toward zero first. Other types go through Convert.ToUInt16, which throws
    /// OverflowException when the value is out of range.
    /// </summary>
    public override void SetValue(object value)
    {
        if (value is short)
        {
            SetValue((ushort)(short)value);
            return;
        }
        if (value is int)
        {
            SetValue((ushort)(int)value);
            return;
        }
        if (value is long)
        {
            SetValue((ushort)(long)value);
            return;
        }
        if (value is uint)
        {
            SetValue((ushort)(uint)value);
            return;
        }
        if (value is ulong)
        {
            SetValue((ushort)(ulong)value);
            return;
        }
        if (value is float)
        {
            SetValue((ushort)(float)value);
            return;
        }
        if (value is double)
        {
            SetValue((ushort)(double)value);
            return;
        }
        SetValue(Convert.ToUInt16(value));
    }

    public override ValueNode Clone()
    {
        UShortValue copy = new UShortValue();
        copy.SetValue(storedValue);
        // The copy carries the same value type as well as the number.
        copy.SetValueType(GetValueType());
        return copy;
    }

    public override int GetKind()
    {
        return 18;
    }

    /// <summary>
    /// The value type is copied before the kind check. So even an unsupported source, which raises
    /// ArgumentOutOfRangeException, has already changed the value type.
    /// </summary>
    public override ValueNode CopyFrom(ValueNode source)
    {
        SetValueType(source.GetValueType());
        switch (source.GetKind())
        {
            case 3:
                // The boolean maps to 1 or 0.
                SetValue(Convert.ToByte(((BooleanValue)source).GetBool()));
                break;
            case 7:
                SetValue(((ByteValue)source).GetByte());
                break;
            case 20:
                SetValue((ushort)((Int16Value)source).GetShort());
                break;
            case 21:
                SetValue((ushort)((IntegerValue)source).GetInt());
                break;
            case 17:
                SetValue((ushort)((CharValue)source).GetSByte());
                break;
            case 18:
                SetValue(((UShortValue)source).GetUShort());
                break;
            case 22:
                SetValue((ushort)((UnsignedIntegerValue)source).GetUInt());
                break;
            case 6:
                SetValue((ushort)((Int64Value)source).GetLong());
                break;
            case 5:
                SetValue((ushort)((UnsignedLongValue)source).GetULong());
                break;
            case 12:
                // The enum and array-length cases use Convert and therefore throw on overflow. The
                // other integer cases wrap silently.
                SetValue(Convert.ToUInt16(((EnumHolder)source).GetEnum()));
                break;
            case 16:
                SetValue(Convert.ToUInt16(((ArraySource)source).GetRawValue()));
                break;
            case 19:
                // The handle is narrowed to int first, then to ushort, so only its low 16 bits are
                // kept.
                SetValue((ushort)(int)((NativeHandleValue)source).GetHandle());
                break;
            case 4:
                SetValue((ushort)(uint)((NativeUIntHolder)source).GetNativeUInt());
                break;
            case 8:
                SetValue((ushort)((SingleValue)source).GetFloat());
                break;
            case 2:
                SetValue((ushort)((DoubleValueNode)source).GetDouble());
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        return this;
    }
}
