using System;

internal sealed class BooleanValue : ValueNode {
    private Boolean value;
    public Boolean GetBool() => value;
    public void SetValue(Boolean value) => this.value = value;

    [System.Runtime.CompilerServices.SpecialName]
    public override System.Object GetValue() => GetBool();

    [System.Runtime.CompilerServices.SpecialName]
    public override void SetValue(System.Object value) => SetValue(System.Convert.ToBoolean(value));
    [System.Runtime.CompilerServices.SpecialName]
    public override Int32 GetKind() => 3;

    /// <summary>
    /// The value type is copied first. Type codes that are not listed, including the floating kinds
    /// 8, 9, 10, 11, 13, 14 and 15, throw ArgumentOutOfRangeException before any value is assigned.
    /// </summary>
    public override ValueNode CopyFrom(ValueNode model) {
        SetValueType(model.GetValueType());

        switch (model.GetKind()) {
            case  3: SetValue(((BooleanValue)model).GetBool());                                         break;
            // Convert.ToBoolean maps zero to false and any other number to true.
            case 21: SetValue(System.Convert.ToBoolean(((IntegerValue)model).GetInt()));               break;
            case  6: SetValue(System.Convert.ToBoolean(((Int64Value)model).GetLong()));                 break;
            case 20: SetValue(System.Convert.ToBoolean(((Int16Value)model).GetShort()));                  break;
            case 22: SetValue(System.Convert.ToBoolean(((UnsignedIntegerValue)model).GetUInt()));      break;
            case  5: SetValue(System.Convert.ToBoolean(((UnsignedLongValue)model).GetULong()));         break;
            case 18: SetValue(System.Convert.ToBoolean(((UShortValue)model).GetUShort()));                break;
            case 19: SetValue(System.Convert.ToBoolean((System.Object)((NativeHandleValue)model).GetHandle())); break;
            case  4: SetValue(System.Convert.ToBoolean((System.Object)((NativeUIntHolder)model).GetNativeUInt()));  break;
            case 16: SetValue(System.Convert.ToBoolean(((ArraySource)model).GetRawValue()));                break;
            case 17: SetValue(System.Convert.ToBoolean(((CharValue)model).GetSByte()));                    break;
            case  7: SetValue(System.Convert.ToBoolean(((ByteValue)model).GetByte()));                    break;
            case 12: SetValue(System.Convert.ToBoolean((System.Object)((EnumHolder)model).GetEnum()));    break;
            case 8:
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

    /// <summary>
    /// The copy carries both the value and the value type.
    /// </summary>
    public override ValueNode Clone() {
        var cloned = new BooleanValue();
        cloned.SetValue(value);
        cloned.SetValueType(GetValueType());

        return cloned;
    }
}
