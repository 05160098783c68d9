/// <summary>
/// Shorthand that builds a new EvaluationResult&lt;T&gt; around a value, inferring T.
/// </summary>
internal sealed class EvaluationResultFactory
{
    public static EvaluationResult<T> Wrap<T>(T value) => new EvaluationResult<T>(value);
}
