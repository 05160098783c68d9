/// <summary>
/// Holds a short and converts other values into it: SetValue works from boxed numbers, and CopyFrom
/// works from other value nodes, chosen by their GetKind code. Clone copies both the number and the
/// value type.
/// </summary>
internal sealed class Int16Value : ValueNode
{
	private short _value;

	public short GetShort()
	{
		return _value;
	}

	public void SetShort(short value)
	{
		_value = value;
	}

	public override object GetValue()
	{
		return GetShort();
	}

	public override void SetValue(object value)
	{
		// Casts use C#'s default unchecked context, so out-of-range integers wrap, for example
		// 70000 becomes 4464. Floating-point values lose their fraction, so 2.9 becomes 2. Other
		// types go through Convert.ToInt16, which rounds and throws OverflowException when out of
		// range.
		if (value is int)
			SetShort((short)(int)value);
		else if (value is long)
			SetShort((short)(long)value);
		else if (value is ushort)
			SetShort((short)(ushort)value);
		else if (value is uint)
			SetShort((short)(uint)value);
		else if (value is ulong)
			SetShort((short)(ulong)value);
		else if (value is float)
			SetShort((short)(float)value);
		else if (value is double)
			SetShort((short)(double)value);
		else
			SetShort(System.Convert.ToInt16(value));
	}

	public override ValueNode Clone()
	{
		Int16Value clone = new Int16Value();
		clone.SetShort(_value);
		clone.SetValueType(GetValueType());

		return clone;
	}

	public override int GetKind()
	{
		return 20;
	}

	public override ValueNode CopyFrom(ValueNode source)
	{
		// The value type is copied before the number, so it is already changed if the switch below
		// throws.
		SetValueType(source.GetValueType());

		// The cases are keyed on the source's GetKind; a new value class needs its code added
		// here or copying from it throws.
		switch (source.GetKind())
		{
			case 3:
				// True becomes 1 and false becomes 0.
				SetShort(System.Convert.ToByte(((BooleanValue)source).GetBool()));
				break;
			case 7:
				SetShort(((ByteValue)source).GetByte());
				break;
			case 17:
				SetShort(((CharValue)source).GetSByte());
				break;
			case 20:
				SetShort(((Int16Value)source).GetShort());
				break;
			case 21:
				SetShort((short)((IntegerValue)source).GetInt());
				break;
			case 6:
				SetShort((short)((Int64Value)source).GetLong());
				break;
			case 12:
				// Convert.ToInt16 throws OverflowException when the enum's value lies outside the
				// short range, unlike the casts in the other cases, which wrap.
				SetShort(System.Convert.ToInt16(((EnumHolder)source).GetEnum()));
				break;
			case 18:
				SetShort((short)((UShortValue)source).GetUShort());
				break;
			case 22:
				SetShort((short)((UnsignedIntegerValue)source).GetUInt());
				break;
			case 5:
				SetShort((short)((UnsignedLongValue)source).GetULong());
				break;
			case 2:
				SetShort((short)((DoubleValueNode)source).GetDouble());
				break;
			case 8:
				SetShort((short)((SingleValue)source).GetFloat());
				break;
			case 19:
				SetShort((short)(int)((NativeHandleValue)source).GetHandle());
				break;
			case 16:
				SetShort(System.Convert.ToInt16(((ArraySource)source).GetRawValue()));
				break;
			default:
				throw new System.ArgumentOutOfRangeException();
		}

		return this;
	}
}
