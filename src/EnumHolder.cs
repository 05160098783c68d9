/*
 * Wraps a non-null enum value as a ValueNode with kind code 12, so generic code can read it as an
 * object, set it from text, or copy into it from other nodes. The held value's enum type never
 * changes; CopyFrom converts incoming numbers of several integer kinds into that type.
 */
using System;

internal sealed class EnumHolder : ValueNode {
    private System.Enum _value;

    /// <summary>
    /// Null is rejected here and in SetEnum, so _value.GetType() in SetValue and CopyFrom always
    /// has a type to work with.
    /// </summary>
    public EnumHolder(System.Enum value) {
        if (value == null) {
            throw new ArgumentException();
        }
        this._value = value;
    }

    public Enum GetEnum() {
        return _value;
    }

    public void SetEnum(Enum value) {
        if (value == null) {
            throw new ArgumentException();
        }
        this._value = value;
    }

    public override object GetValue() {
        return GetEnum();
    }

    /// <summary>
    /// The object is turned into text and parsed against the held enum type, so a member name or
    /// numeric string works and other text makes Enum.Parse throw.
    /// </summary>
    public override void SetValue(object value) {
        SetEnum((Enum) Enum.Parse(GetEnum().GetType(), value.ToString()));
    }

    public override int GetKind() {
        return 12;
    }

    public override ValueNode CopyFrom(ValueNode other) {
        // The value type is copied before the switch, so it is already changed when an unknown
        // kind throws.
        SetValueType(other.GetValueType());

        switch (other.GetKind()) {
            case 12: {
                Type enumType = _value.GetType();
                Enum enumValue = ((EnumHolder) other).GetEnum();

                // A value of the same enum type is stored as-is; another enum type is rebuilt from
                // its value in this holder's type.
                if (enumValue.GetType().Equals(enumType)) {
                    SetEnum(enumValue);
                } else {
                    SetEnum((Enum) Enum.ToObject(enumType, enumValue));
                }
                break;
            }
            case 20: {
                // Enum.ToObject accepts numbers naming no member, so 99 still yields a value of
                // the held type.
                SetEnum((Enum) Enum.ToObject(_value.GetType(), ((Int16Value) other).GetShort()));
                break;
            }
            case 21: {
                SetEnum((Enum) Enum.ToObject(_value.GetType(), ((IntegerValue) other).GetInt()));
                break;
            }
            case 6: {
                SetEnum((Enum) Enum.ToObject(_value.GetType(), ((Int64Value) other).GetLong()));
                break;
            }
            case 18: {
                SetEnum((Enum) Enum.ToObject(_value.GetType(), ((UShortValue) other).GetUShort()));
                break;
            }
            case 22: {
                SetEnum((Enum) Enum.ToObject(_value.GetType(), ((UnsignedIntegerValue) other).GetUInt()));
                break;
            }
            case 5: {
                SetEnum((Enum) Enum.ToObject(_value.GetType(), ((UnsignedLongValue) other).GetULong()));
                break;
            }
            case 17: {
                SetEnum((Enum) Enum.ToObject(_value.GetType(), ((CharValue) other).GetSByte()));
                break;
            }
            case 7: {
                SetEnum((Enum) Enum.ToObject(_value.GetType(), ((ByteValue) other).GetByte()));
                break;
            }
            case 16: {
                SetEnum((Enum) Enum.ToObject(_value.GetType(), ((ArraySource) other).GetRawValue()));
                break;
            }
            default: {
                throw new ArgumentOutOfRangeException();
            }
        }

        return this;
    }

    public override ValueNode Clone() {
        EnumHolder clone = new EnumHolder(_value);
        clone.SetValueType(GetValueType());
        return clone;
    }
}
