/// <summary>
/// Exposes one field of a target object as a formula value. Reads go straight to the field, and
/// writes are first converted to the field's type. The field decides once, in the constructor,
/// whether the binding can be written. Until SetTarget is called, the target passed to the field is
/// null.
/// </summary>
internal sealed class PropertyValueBinding : BindingBase, IDataSink
{
    private readonly FormulaEngine _engine;
    private readonly FieldAccessor _field;
    private object _target;

    public PropertyValueBinding(FormulaEngine engine, FieldAccessor field)
    {
        _engine = engine;
        _field = field;
        SetWritable(new bool?(field.IsWritable()));
    }

    public override FormulaValue Value
    {
        get
        {
            return _field.GetValue(_engine, _target);
        }
        set
        {
            object converted = ConvertValue(_engine, value, _field.FieldType);
            _field.SetValue(_engine, _target, converted);
        }
    }

    public void SetTarget(object target)
    {
        _target = target;
    }
}
