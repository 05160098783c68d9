/// <summary>The engine's sequence constructor, made on first use.</summary>
public sealed partial class FormulaEngine
{
    private SequenceFunction sequenceFunction;

    internal SequenceFunction GetSequenceFunction()
    {
        if (sequenceFunction == null)
        {
            sequenceFunction = SequenceFunction.Create(this);
        }

        return sequenceFunction;
    }
}
