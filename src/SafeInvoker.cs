/*
 * Runs a function and wraps its result. Any exception from the function or from wrapping becomes a
 * Failure result instead of propagating.
 */
using System;

internal static class SafeInvoker
{
    public static EvaluationResult<T> InvokeSafely<T>(Func<T> func)
    {
        EvaluationResult<T> result;
        try
        {
            result = EvaluationResultFactory.Wrap<T>(func());
        }
        catch (Exception ex)
        {
            result = new Failure(ex);
        }
        return result;
    }
}
