using System;
using System.Reflection;
using System.Runtime.CompilerServices;

internal sealed class BoxedValue : ValueNode
{
    private object value;

    public BoxedValue(object value)
    {
        // Only null or value types are accepted, both here and in SetValue2.
        if (value != null && !(value is ValueType))
        {
            throw new ArgumentException();
        }
        this.value = value;
    }

    public object GetValue3()
    {
        return value;
    }

    public void SetValue2(object value)
    {
        if (value != null && !(value is ValueType))
        {
            throw new ArgumentException();
        }
        this.value = value;
    }

    public override object GetValue()
    {
        return GetValue3();
    }

    public override void SetValue(object value)
    {
        SetValue2(value);
    }

    /// <summary>
    /// Kind 13 marks this class, and CopyFrom relies on it to cast the source to BoxedValue.
    /// </summary>
    public override int GetKind()
    {
        return 13;
    }

    public override ValueNode CopyFrom(ValueNode source)
    {
        // The value type is copied first, whichever branch then sets the value.
        SetValueType(source.GetValueType());
        switch (source.GetKind())
        {
            case 13:
                if (GetValue3() != null)
                {
                    object other = ((BoxedValue)source).GetValue3();
                    Type type = GetValue3().GetType();
                    // For a compatible struct that is not an enum or primitive, fields are written
                    // into the existing box. Anyone holding this box sees the change. In every
                    // other case the box is replaced.
                    if (other != null && !type.IsPrimitive && !type.IsEnum && type.IsAssignableFrom(other.GetType()))
                    {
                        foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy | BindingFlags.GetField | BindingFlags.SetField))
                        {
                            field.SetValue(GetValue3(), field.GetValue(other));
                        }
                    }
                    else
                    {
                        SetValue2(other);
                    }
                }
                else
                {
                    SetValue2(((BoxedValue)source).GetValue3());
                }
                break;
            case 16:
                // Kind 16 is cast to ArraySource.
                SetValue2(((ArraySource)source).GetRawValue());
                break;
            default:
                SetValue2(source.GetValue());
                break;
        }
        return this;
    }

    public override ValueNode Clone()
    {
        // The clone gets its own copy of a boxed struct, not the same box.
        BoxedValue clone = new BoxedValue(RuntimeHelpers.GetObjectValue(value));
        clone.SetValueType(GetValueType());
        return clone;
    }
}
