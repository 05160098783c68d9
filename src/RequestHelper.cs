/*
 * Evaluates formula expressions and returns typed results instead of throwing. Each Query method
 * runs Execute on a given or freshly created engine, then converts the raw formula value to text
 * or decimal. Failures are passed through unchanged, and any other value kind is turned into a
 * failure.
 */
using System;

public static class RequestHelper
{
    public static EvaluationResult<FormulaValue> Execute(
        FormulaEngine formulaEngine,
        string expression)
    {
        try
        {
            // Any exception from evaluation becomes a Failure. GetResult sits outside the try
            // block, so an exception thrown by it still propagates to the caller.
            formulaEngine.Evaluate(expression);
        }
        catch (Exception exception)
        {
            return new Failure(exception);
        }

        return EvaluationResultFactory.Wrap<FormulaValue>(formulaEngine.GetResult());
    }

    public static EvaluationResult<FormulaValue> Execute(
        string expression,
        Action<FormulaEngine> configure)
    {
        // The configure callback runs after the engine is created and before evaluation, so it can
        // set up whatever the expression needs.
        FormulaEngine formulaEngine = FormulaLimitsProvider.CreateLimitsAction();

        configure.Invoke(formulaEngine);

        return Execute(formulaEngine, expression);
    }

    public static EvaluationResult<string> QueryString(
        string expression,
        Action<FormulaEngine> configure)
    {
        return ToStringResult(Execute(expression, configure));
    }

    public static EvaluationResult<string> QueryString(
        FormulaEngine formulaEngine,
        string expression)
    {
        return ToStringResult(Execute(formulaEngine, expression));
    }

    private static EvaluationResult<string> ToStringResult(
        EvaluationResult<FormulaValue> result)
    {
        if (result.GetKind() == ResultState.Failure)
        {
            // A failure is returned with its own error, so the caller sees why evaluation failed
            // rather than a type mismatch.
            return result.GetError();
        }

        FormulaValue value = result.Value;

        if (value.IsText())
        {
            return EvaluationResultFactory.Wrap<string>(value.GetText());
        }

        return new Failure(StringResolver.GetString(-997606616));
    }

    public static EvaluationResult<decimal> QueryDecimal(
        string expression,
        Action<FormulaEngine> configure)
    {
        return ToDecimalResult(Execute(expression, configure));
    }

    public static EvaluationResult<decimal> QueryDecimal(
        FormulaEngine formulaEngine,
        string expression)
    {
        return ToDecimalResult(Execute(formulaEngine, expression));
    }

    private static EvaluationResult<decimal> ToDecimalResult(
        EvaluationResult<FormulaValue> result)
    {
        if (result.GetKind() == ResultState.Failure)
        {
            return result.GetError();
        }

        FormulaValue value = result.Value;

        if (value.IsDecimal())
        {
            return EvaluationResultFactory.Wrap<decimal>(value.GetDecimal());
        }

        // A double is accepted as well. When the converter gives no decimal, the result is a
        // success holding zero rather than a failure.
        if (value.IsDouble())
        {
            decimal? converted =
                NullableDecimalConverter.TryToNullableDecimal(value.GetDouble());

            return EvaluationResultFactory.Wrap<decimal>(converted ?? decimal.Zero);
        }

        return new Failure(StringResolver.GetString(-997606644));
    }
}
