/*
 * Value node holding a pointer-sized native handle, with kind 19. CopyFrom first takes the
 * source's value type. It then reads the source's kind, casts the source to the node class used
 * for that kind and converts its value into a handle. Unsupported kinds throw
 * ArgumentOutOfRangeException. Clone and the object-typed GetValue and SetValue pass the handle
 * through unchanged.
 */
using System;

sealed class NativeHandleValue : ValueNode
{
    IntPtr handle;

    public IntPtr GetHandle()
    {
        return handle;
    }

    public void SetHandle(IntPtr value)
    {
        handle = value;
    }

    public override ValueNode Clone()
    {
        var clone = new NativeHandleValue();
        clone.SetHandle(handle);
        clone.SetValueType(GetValueType());
        return clone;
    }

	public override object GetValue()
	{
	    return GetHandle();
	}

	public override void SetValue(object value)
	{
	    // Unboxes directly, so value must be a boxed IntPtr; a boxed int or long throws
	    // InvalidCastException.
	    SetHandle((IntPtr)value);
	}

	public override int GetKind()
	{
	    return 19;
	}

	public override ValueNode CopyFrom(ValueNode source)
	{
	    // The value type is copied before the switch, so it changes even when an unsupported kind
	    // then throws.
	    SetValueType(source.GetValueType());
		switch (source.GetKind())
	    {
	        case 19:
	            SetHandle(((NativeHandleValue)source).GetHandle());
	            break;
	        case 7:
	            // Small integer kinds widen through int before becoming a handle.
	            SetHandle((IntPtr)(int)((ByteValue)source).GetByte());
	            break;
	        case 20:
	            SetHandle((IntPtr)(int)((Int16Value)source).GetShort());
	            break;
	        case 21:
	            SetHandle((IntPtr)((IntegerValue)source).GetInt());
	            break;
	        case 17:
	            // The signed byte keeps its sign: -1 becomes handle -1.
	            SetHandle((IntPtr)(int)((CharValue)source).GetSByte());
	            break;
	        case 18:
	            SetHandle((IntPtr)(int)((UShortValue)source).GetUShort());
	            break;
	        case 22:
	            SetHandle((IntPtr)(long)((UnsignedIntegerValue)source).GetUInt());
	            break;
	        case 6:
	            // In a 32-bit process, converting a long to IntPtr throws OverflowException for
	            // values outside the int range.
	            SetHandle((IntPtr)((Int64Value)source).GetLong());
	            break;
	        case 5:
	            SetHandle((IntPtr)(long)((UnsignedLongValue)source).GetULong());
	            break;
	        case 16:
	            SetHandle((IntPtr)((ArraySource)source).GetRawValue());
	            break;
	        case 8:
	            // Floating values truncate toward zero through long: 3.7 becomes handle 3, and
	            // -2.9 becomes -2.
	            SetHandle((IntPtr)(long)((SingleValue)source).GetFloat());
	            break;
	        case 12:
	            SetHandle(new IntPtr(Convert.ToInt64(((EnumHolder)source).GetEnum())));
	            break;
	        case 2:
	            SetHandle((IntPtr)(long)((DoubleValueNode)source).GetDouble());
	            break;
	        case 1:
	            var target = (MethodTarget)source;
	            SetHandle(target.GetMethodPointer());
	            break;
	        case 3:
	        case 4:
	        case 9:
	        case 10:
	        case 11:
	        case 13:
	        case 14:
	        case 15:
	            throw new ArgumentOutOfRangeException();
			default:
	            throw new ArgumentOutOfRangeException();
	    }
	    return this;
	}
}
