/// <summary>The engine's Function constructor (FormulaFunction2), made on first use.</summary>
public sealed partial class FormulaEngine
{
    private FormulaFunction2 functionConstructor;

    internal FormulaFunction2 FunctionConstructor()
    {
        if (functionConstructor == null)
        {
            functionConstructor = FormulaFunction2.Create(this);
        }

        return functionConstructor;
    }
}
