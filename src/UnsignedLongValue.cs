/// <summary>
/// Holds a ulong in the value node tree and reports kind 5 for itself. It converts from boxed
/// values and from other nodes by their kind code. SetValue(object) casts short, int, long, float
/// and double directly and leaves every other type to Convert.ToUInt64, which throws on negative or
/// unconvertible input.
/// </summary>
internal sealed class UnsignedLongValue : ValueNode {
    private ulong value;

    public ulong GetULong() {
        return value;
    }

    public void SetValue(ulong newValue) {
        value = newValue;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override object GetValue() {
        return GetULong();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override void SetValue(object newValue) {
        // In an unchecked context a negative signed value wraps around, so -1 becomes
        // 18446744073709551615 instead of failing.
        if (newValue is short) {
            SetValue((ulong)(short)newValue);
        } else if (newValue is int) {
            SetValue((ulong)(int)newValue);
        } else if (newValue is long) {
            SetValue((ulong)(long)newValue);
        } else if (newValue is float) {
            SetValue((ulong)(float)newValue);
        } else if (newValue is double) {
            SetValue((ulong)(double)newValue);
        } else {
            SetValue(System.Convert.ToUInt64(newValue));
        }
    }

    /// <summary>
    /// The copy carries the same value and value type, and later changes to either node do not
    /// affect the other.
    /// </summary>
    public override ValueNode Clone() {
        UnsignedLongValue copy = new UnsignedLongValue();
        copy.SetValue(value);
        copy.SetValueType(GetValueType());
        return copy;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetKind() {
        return 5;
    }

    /// <summary>
    /// Takes the source's value type first, then dispatches on its kind code and casts the source
    /// to the matching node class. A kind with no case throws ArgumentOutOfRangeException after the
    /// value type has already been taken.
    /// </summary>
    public override ValueNode CopyFrom(ValueNode source) {
        SetValueType(source.GetValueType());
        switch (source.GetKind()) {
        case 3:
            // A boolean becomes 1 or 0.
            SetValue(System.Convert.ToByte(((BooleanValue)source).GetBool()));
            break;
        case 7:
            SetValue(((ByteValue)source).GetByte());
            break;
        case 20:
            SetValue((ulong)((Int16Value)source).GetShort());
            break;
        case 21:
            SetValue((ulong)((IntegerValue)source).GetInt());
            break;
        case 17:
            SetValue((ulong)((CharValue)source).GetSByte());
            break;
        case 18:
            SetValue(((UShortValue)source).GetUShort());
            break;
        case 22:
            SetValue(((UnsignedIntegerValue)source).GetUInt());
            break;
        case 6:
            SetValue((ulong)((Int64Value)source).GetLong());
            break;
        case 5:
            SetValue(((UnsignedLongValue)source).GetULong());
            break;
        case 12:
            SetValue(System.Convert.ToUInt64(((EnumHolder)source).GetEnum()));
            break;
        case 16:
            // The raw object goes through Convert.ToUInt64, so a null raw value gives 0 and an
            // unconvertible one throws.
            SetValue(System.Convert.ToUInt64(((ArraySource)source).GetRawValue()));
            break;
        case 19:
            // A handle passes through long, so a negative pointer value wraps like the other
            // signed sources.
            SetValue((ulong)(long)(System.IntPtr)((NativeHandleValue)source).GetHandle());
            break;
        case 4:
            SetValue((ulong)(System.UIntPtr)((NativeUIntHolder)source).GetNativeUInt());
            break;
        case 8:
            SetValue((ulong)((SingleValue)source).GetFloat());
            break;
        case 2:
            SetValue((ulong)((DoubleValueNode)source).GetDouble());
            break;
        default:
            throw new System.ArgumentOutOfRangeException();
        }
        // Returns this so the call can be chained.
        return this;
    }
}
