using System;

internal abstract class ValueNode
{
    private Type valueType;

    public abstract object GetValue();

    public abstract void SetValue(object value);

    public abstract int GetKind();

    public abstract ValueNode CopyFrom(ValueNode other);

    public abstract ValueNode Clone();

    /// <summary>
    /// Nodes are writable unless a subclass overrides this.
    /// </summary>
    public virtual bool IsReadOnly()
    {
        return false;
    }

    public Type GetValueType()
    {
        return valueType;
    }

    public void SetValueType(Type type)
    {
        valueType = type;
    }
}
