/*
 * Abstract wrapper whose read, write and comparison members are left to subclasses, plus a runtime
 * Type that stays null until SetRuntimeType is called.
 */
using System;

internal abstract class TypedWrapper : UnsupportedValueBase
{
    private Type runtimeType;

    public abstract object ReadValue();
    public abstract void WriteValue(object value);
    public abstract bool IsSameAs(TypedWrapper other);

    public Type GetRuntimeType()
    {
        return runtimeType;
    }

    public void SetRuntimeType(Type type)
    {
        runtimeType = type;
    }
}
