/// <summary>The engine's Error constructor, made on first use.</summary>
public sealed partial class FormulaEngine
{
    private ErrorFunction errorConstructor;

    internal ErrorFunction GetErrorConstructor()
    {
        if (errorConstructor == null)
        {
            errorConstructor = new ErrorFunction(this, "Error");
        }

        return errorConstructor;
    }
}

internal sealed partial class ErrorFunction
{
    private CompositeNameField prototypeObject;

    /// <summary>
    /// The prototype of the errors this constructor makes; its display function joins an error's
    /// name and message parts.
    /// </summary>
    public CompositeNameField GetPrototypeObject()
    {
        if (prototypeObject == null)
        {
            prototypeObject = CompositeNameField.Create(GetEngine(), this, GetKind());
            prototypeObject.RegisterExpression();
        }

        return prototypeObject;
    }
}
