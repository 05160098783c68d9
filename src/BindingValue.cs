/// <summary>
/// Lets a formula engine read and write one property of whatever object was last passed to
/// SetTarget, through the given accessor. Writes first convert the incoming value to the property's
/// type. Whether writing is allowed is fixed once, in the constructor, from the accessor.
/// </summary>
internal sealed class BindingValue : BindingBase, IDataSink
{
    private readonly FormulaEngine engine;
    private readonly PropertyAccessor accessor;
    private object target;

    public BindingValue(FormulaEngine engine, PropertyAccessor accessor)
    {
        this.engine = engine;
        this.accessor = accessor;
        SetCanWrite(new bool?(accessor.IsWritable()));
    }

    public override FormulaValue Value
    {
        get
        {
            return accessor.GetValue(engine, target);
        }
        set
        {
            object converted = BindingBase.ConvertValue(engine, value, accessor.GetPropertyType());
            accessor.SetValue(engine, target, converted);
        }
    }

    public void SetTarget(object target)
    {
        this.target = target;
    }
}
