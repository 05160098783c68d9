/// <summary>
/// Value node of kind 1 holding a method pointer.
/// </summary>
internal sealed class MethodTarget : ValueNode
{
    private System.IntPtr methodPointer;

    public System.IntPtr GetMethodPointer()
    {
        return methodPointer;
    }

    public override object GetValue()
    {
        return GetMethodPointer();
    }

    public override void SetValue(object value)
    {
        methodPointer = (System.IntPtr)value;
    }

    public override int GetKind()
    {
        return 1;
    }

    public override ValueNode CopyFrom(ValueNode source)
    {
        SetValueType(source.GetValueType());
        SetValue(source.GetValue());
        return this;
    }

    public override ValueNode Clone()
    {
        MethodTarget clone = new MethodTarget();
        clone.SetValue(methodPointer);
        clone.SetValueType(GetValueType());
        return clone;
    }
}
