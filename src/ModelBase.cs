/// <summary>
/// Base for formula models; As&lt;T&gt; downcasts and throws InvalidCastException when the instance
/// isn't a T.
/// </summary>
public class ModelBase
{
    public FormulaNodeKind Context;
    public int[] Codes;
    public SourceRange Config;

    public FormulaNodeKind NodeKind => Context;

    [System.Diagnostics.DebuggerStepThrough]
    public T As<T>() where T : ModelBase
    {
        return (T)this;
    }
}
