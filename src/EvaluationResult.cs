/*
 * Holds either a value of T or a Failure, tagged by a ResultState that both accessors check, so
 * reading the wrong side throws instead of yielding a default. A success comes from the public
 * constructor and may hold a null value; a failure comes only from the implicit conversion, so
 * methods returning EvaluationResult<T> can simply return a Failure.
 */
using System;

public sealed class EvaluationResult<T>
{
    private readonly ResultState state;

    private readonly Failure error;

    private readonly T value;

    public EvaluationResult(T value)
    {
        state = ResultState.Success;
        this.value = value;
    }

    private EvaluationResult(Failure error)
    {
        state = ResultState.Failure;
        this.error = error;
    }

    public ResultState GetKind()
    {
        return state;
    }

    public Failure GetError()
    {
        if (GetKind() != ResultState.Failure)
        {
            throw new InvalidOperationException(StringResolver.GetString(-997649670));
        }
        return error;
    }

    public T Value
    {
        get
        {
            if (GetKind() != ResultState.Success)
            {
                throw new InvalidOperationException(StringResolver.GetString(-997649697));
            }
            return value;
        }
    }

    public static implicit operator EvaluationResult<T>(Failure error)
    {
        return new EvaluationResult<T>(error);
    }
}
