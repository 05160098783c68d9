/*
 * Holds a boxed value type or null as a ValueNode of kind 13. CopyFrom takes the value from
 * another node. A struct of a compatible type is copied field by field into the existing box, so
 * holders of that box see the change. Other sources replace the box, and a kind 16 source is read
 * through its raw value.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

internal sealed class BoxedValue : ValueNode
{
    private object value;

    public BoxedValue(object value)
    {
        // Only null or value types are accepted, both here and in SetBoxed.
        if (value != null && !(value is ValueType))
        {
            throw new ArgumentException();
        }
        this.value = value;
    }

    public object GetBoxed()
    {
        return value;
    }

    public void SetBoxed(object value)
    {
        if (value != null && !(value is ValueType))
        {
            throw new ArgumentException();
        }
        this.value = value;
    }

    public override object GetValue()
    {
        return GetBoxed();
    }

    public override void SetValue(object value)
    {
        SetBoxed(value);
    }

    public override int GetKind()
    {
        return 13;
    }

    public override ValueNode CopyFrom(ValueNode source)
    {
        // The value type tag is copied before any branch, so it changes even if SetBoxed then
        // throws.
        SetValueType(source.GetValueType());
        switch (source.GetKind())
        {
            case 13:
                if (GetBoxed() != null)
                {
                    object other = ((BoxedValue)source).GetBoxed();
                    Type type = GetBoxed().GetType();
                    // In-place copying applies only to non-primitive, non-enum structs whose type
                    // accepts the source's type; otherwise the source box itself replaces this
                    // one.
                    if (other != null && !type.IsPrimitive && !type.IsEnum && type.IsAssignableFrom(other.GetType()))
                    {
                        foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy | BindingFlags.GetField | BindingFlags.SetField))
                        {
                            field.SetValue(GetBoxed(), field.GetValue(other));
                        }
                    }
                    else
                    {
                        SetBoxed(other);
                    }
                }
                else
                {
                    SetBoxed(((BoxedValue)source).GetBoxed());
                }
                break;
            case 16:
                // Array sources are read through GetRawValue rather than GetValue, and SetBoxed
                // throws if that is neither null nor a value type.
                SetBoxed(((ArraySource)source).GetRawValue());
                break;
            default:
                SetBoxed(source.GetValue());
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
