/// <summary>
/// The prototype of the sequences the sequence constructor (SequenceFunction) makes: it points
/// back at its constructor and appends items to a sequence.
/// </summary>
internal sealed class Scope : ScriptObject
{
    private Scope(FormulaEngine engine)
        : base(engine)
    {
    }

    public static Scope Create(FormulaEngine engine, SequenceFunction constructor)
    {
        Scope prototype = new Scope(engine);
        prototype.SetPrototype(engine.GetObjectConstructor().GetPrototypeObject());
        prototype.SetExtensible(true);
        prototype.DefineProperty(StringResolver.GetString(-997473005), constructor, true, false, true);
        return prototype;
    }

    /// <summary>Appends the items to the end of the sequence, in order.</summary>
    public void Populate(FormulaValue sequence, FormulaValue[] items)
    {
        foreach (FormulaValue item in items)
        {
            sequence.As<FunctionBuilder>().Add(item);
        }
    }
}
