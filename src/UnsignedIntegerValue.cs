/*
 * Value node of kind 22 that holds a uint. SetValue accepts boxed numbers or any
 * Convert-compatible value. CopyFrom reads another node by its kind number and converts it to
 * uint, rejecting kinds it has no case for.
 */
using System;

internal sealed class UnsignedIntegerValue : ValueNode
{
    #region Value

    /// <summary>
    /// The stored number; GetValue returns it boxed as a uint.
    /// </summary>
    private uint _id;

    public uint GetUInt()
    {
        return _id;
    }

    public void SetValue(uint value)
    {
        _id = value;
    }

    public override object GetValue()
    {
        return GetUInt();
    }

    /// <summary>
    /// Each boxed numeric type is unboxed to its exact type before the cast, since unboxing to a
    /// different type throws. In the default unchecked context, an Int32 of -1 becomes 4294967295.
    /// </summary>
    public override void SetValue(object id)
    {
        if (id is Int16)
        {
            SetValue((UInt32)((Int16)id));
            return;
        }
        if (id is Int32)
        {
            SetValue((UInt32)((Int32)id));
            return;
        }
        if (id is Int64)
        {
            SetValue((UInt32)(Int64)id);
            return;
        }
        if (id is UInt64)
        {
            SetValue((UInt32)(UInt64)id);
            return;
        }
        if (id is Single)
        {
            SetValue((UInt32)(Single) id);
            return;
        }
        if (id is Double)
        {
            SetValue((UInt32)(Double)id);
            return;
        }
        // Other inputs, such as byte, ushort, uint, bool or numeric strings, go through
        // Convert.ToUInt32, which gives 0 for null and throws OverflowException when out of range.
        SetValue(Convert.ToUInt32(id));
    }
    #endregion

    #region ICloneable
    /// <summary>
    /// The clone carries both the number and the value type.
    /// </summary>
    public override ValueNode Clone()
    {
        var unsignedIntegerValue = new UnsignedIntegerValue();
        unsignedIntegerValue.SetValue(_id);
        unsignedIntegerValue.SetValueType(GetValueType());
        return unsignedIntegerValue;
    }
    #endregion

    #region Type
    public override int GetKind()
    {
        return 22;
    }
    #endregion

    #region Sort
    public override ValueNode CopyFrom(ValueNode valueNode)
    {
        // The value type is copied before the switch, so it has already changed when an
        // unsupported kind throws.
        SetValueType(valueNode.GetValueType());

        // Each kind number picks the source class to cast to; a node whose kind and class disagree
        // would throw InvalidCastException.
        switch (valueNode.GetKind())
        {
            case 3:
                // A boolean becomes 1 for true and 0 for false.
                SetValue(Convert.ToByte(((BooleanValue)valueNode).GetBool()));
                break;
            case 7:
                SetValue(((ByteValue)valueNode).GetByte());
                break;
            case 20:
                SetValue((uint)((Int16Value)valueNode).GetShort());
                break;
            case 21:
                SetValue((uint)((IntegerValue)valueNode).GetInt());
                break;
            case 17:
                SetValue((uint)((CharValue)valueNode).GetSByte());
                break;
            case 18:
                SetValue(((UShortValue)valueNode).GetUShort());
                break;
            case 22:
                SetValue(((UnsignedIntegerValue)valueNode).GetUInt());
                break;
            case 6:
                SetValue((uint)((Int64Value)valueNode).GetLong());
                break;
            case 5:
                SetValue((uint)((UnsignedLongValue)valueNode).GetULong());
                break;
            case 12:
                SetValue(Convert.ToUInt32(((EnumHolder)valueNode).GetEnum()));
                break;
            case 16:
                SetValue(Convert.ToUInt32(((ArraySource)valueNode).GetRawValue()));
                break;
            case 19:
                SetValue((uint)(int)((NativeHandleValue)valueNode).GetHandle());
                break;
            case 4:
                SetValue((uint)((NativeUIntHolder)valueNode).GetNativeUInt());
                break;
            case 8:
                SetValue((uint)((SingleValue)valueNode).GetFloat());
                break;
            case 2:
                SetValue((uint)((DoubleValueNode)valueNode).GetDouble());
                break;
            // Kinds 9, 10, 11, 13, 14 and 15, and any kind not listed, throw
            // ArgumentOutOfRangeException.
            case 9:
            case 10:
            case 11:
            case 13:
            case 14:
            case 15:
            default:
                throw new ArgumentOutOfRangeException();
        }
        // Returns this node so calls can be chained.
        return this;
    }
    #endregion
}
