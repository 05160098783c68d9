/*
 * A value node of kind 9 that holds another ValueNode as its state. Copying and cloning share that
 * state reference rather than duplicating it.
 */
using System;

internal sealed class ItemState : UnsupportedValueBase
{
    private ValueNode _state;

    public ValueNode GetState()
    {
        return _state;
    }

    public void SetState(ValueNode value)
    {
        _state = value;
    }

    public override int GetKind()
    {
        return 9;
    }

    public override ValueNode CopyFrom(ValueNode source)
    {
        // The value type is set before the kind check, so a rejected source still overwrites it.
        SetValueType(source.GetValueType());
        int kind = source.GetKind();
        if (kind == 9)
        {
            SetState(((ItemState)source).GetState());
        }
        else
        {
            throw new ArgumentOutOfRangeException();
        }
        return this;
    }

    public override ValueNode Clone()
    {
        var clone = new ItemState();
        clone.SetState(GetState());
        clone.SetValueType(GetValueType());
        return clone;
    }
}
