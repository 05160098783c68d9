using System;

internal sealed class IntegerValue : ValueNode {
    private Int32 value;
    public Int32 GetInt() => value;
    public void SetValue(Int32 value) => this.value = value;

    [System.Runtime.CompilerServices.SpecialName]
    public override System.Object GetValue() => GetInt();

    [System.Runtime.CompilerServices.SpecialName]
    public override void SetValue(System.Object value)
    {
        // The explicit casts below truncate toward zero and, in an unchecked context, wrap when
        // out of range. For example, 2.7 becomes 2. Values of other types go through
        // Convert.ToInt32, which rounds to even (2.7 becomes 3) and throws OverflowException when
        // out of range.
        if (value is Int64)
            SetValue((Int32)(Int64)value);
        else if (value is UInt16)
            SetValue((UInt16)value);
        else if (value is UInt32)
            SetValue((Int32)(UInt32)value);
        else if (value is UInt64)
            SetValue((Int32)(UInt64)value);
        else if (value is Single)
            SetValue((Int32)(Single)value);
        else if (value is Double)
            SetValue((Int32)(Double)value);
        else
            SetValue(System.Convert.ToInt32(value));
    }

    public override ValueNode Clone()
    {
        var cloned = new IntegerValue();
        cloned.SetValue(value);
        cloned.SetValueType(GetValueType());

        return cloned;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override Int32 GetKind() => 21;

    public override ValueNode CopyFrom(ValueNode model) {
        SetValueType(model.GetValueType());

        switch (model.GetKind()) {
            // true becomes 1 and false becomes 0.
            case  3: SetValue(System.Convert.ToByte(((BooleanValue)model).GetBool()));              break;
            case  7: SetValue(((ByteValue)model).GetByte());                                          break;
            case 20: SetValue(((Int16Value)model).GetShort());                                        break;
            case 21: SetValue(((IntegerValue)model).GetInt());                                     break;
            case 17: SetValue(((CharValue)model).GetSByte());                                          break;
            case 18: SetValue(((UShortValue)model).GetUShort());                                      break;
            // Convert.ToInt32 throws OverflowException for an Int64 outside the Int32 range. The
            // cast on the UnsignedLongValue line does not throw.
            case  6: SetValue(System.Convert.ToInt32(((Int64Value)model).GetLong()));               break;
            case 12: SetValue(System.Convert.ToInt32((System.Object)((EnumHolder)model).GetEnum()));  break;
            case 16: SetValue(System.Convert.ToInt32(((ArraySource)model).GetRawValue()));              break;
            case 19: SetValue((Int32)(IntPtr)((NativeHandleValue)model).GetHandle());                 break;
            case  4: SetValue((Int32)(UInt32)(UIntPtr)((NativeUIntHolder)model).GetNativeUInt());         break;
            case  8: SetValue((Int32)((SingleValue)model).GetFloat());                             break;
            case  2: SetValue((Int32)((DoubleValueNode)model).GetDouble());                           break;
            case  5: SetValue((Int32)((UnsignedLongValue)model).GetULong());                        break;
            case 22: SetValue((Int32)((UnsignedIntegerValue)model).GetUInt());                     break;
            case  9:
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
