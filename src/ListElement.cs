/// <summary>
/// Exposes a .NET object to the formula engine, with members found by a TypeBinder built for the
/// object's runtime type. Name lookups try the binder first and then the base object; any returned
/// binding that is an IDataSink is pointed at the wrapped object. Writes to names that cannot be
/// put are ignored unless strict, which throws the engine's type error.
/// </summary>
internal sealed class ListElement : ScriptObject, IObjectProvider
{
    private readonly TypeBinder binder;

    private readonly object target;

    public ListElement(FormulaEngine engine, object target)
        : base(engine)
    {
        this.target = target;
        binder = engine.GetTypeBinder(target.GetType());
    }

    public object GetContext()
    {
        return target;
    }

    public override void SetValue(string name, FormulaValue value, bool strict)
    {
        if (CanPut(name))
        {
            GetProperty(name).Value = value;
            return;
        }
        if (strict)
        {
            throw new ValidationFailedException(this.GetEngine().GetTypeError());
        }
    }

    public override bool ContainsKey(string name)
    {
        if (binder.HasAccessor(name))
        {
            return true;
        }
        return base.ContainsKey(name);
    }

    public override BindingBase GetProperty(string name)
    {
        BindingBase binding = binder.GetAccessor(this.GetEngine(), name);
        IDataSink sink = binding as IDataSink;
        if (sink != null)
        {
            sink.SetTarget(GetContext());
        }
        return binding;
    }
}
