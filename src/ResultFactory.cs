using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

/// <summary>
/// Empty() returns a shared marker, which call sites return where an empty OptionalValue is
/// expected, presumably through a conversion on OptionalValue.
/// </summary>
public sealed class ResultFactory
{
    private static readonly ResultFactory _argsInstance = new ResultFactory();

    public static ResultFactory Empty()
    {
        return _argsInstance;
    }

    public static OptionalValue<BaseClassT> Upcast<BaseClassT, SubClassT>(OptionalValue<SubClassT> subClassT) where SubClassT : BaseClassT
    {
        if (subClassT.HasValue())
        {
            return new OptionalValue<BaseClassT>(subClassT.Value);
        }

        return Empty();
    }

    /// <summary>
    /// The cast is unchecked until run time: a value that is not a SubClassT throws
    /// InvalidCastException.
    /// </summary>
    public static OptionalValue<SubClassT> Downcast<BaseClassT, SubClassT>(OptionalValue<BaseClassT> baseClassT) where SubClassT : BaseClassT
    {
        if (baseClassT.HasValue())
        {
            return new OptionalValue<SubClassT>((SubClassT) (object) baseClassT.Value);
        }

        return Empty();
    }

    public static OptionalValue<T> Success<T>(T element)
    {
        return new OptionalValue<T>(element);
    }
}

/// <summary>
/// Holds one token per thread ([ThreadStatic]). Dispose resets it to None instead of restoring an
/// outer value, so nested scopes on one thread are not supported.
/// </summary>
internal sealed class CancellationScope : IDisposable
{
    [ThreadStatic]
    private static CancellationToken _cancellationToken;

    public CancellationScope(CancellationToken token)
    {
        _cancellationToken = token;
    }

    public void Dispose()
    {
        _cancellationToken = CancellationToken.None;
    }

    public static bool IsCancelled()
    {
        return _cancellationToken.IsCancellationRequested;
    }

    public static void ThrowIfCancelled()
    {
        _cancellationToken.ThrowIfCancellationRequested();
    }
}

internal sealed class EquatableValue<T0>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T0 _value;

    [DebuggerHidden]
    public EquatableValue(T0 value)
    {
        _value = value;
    }

    public T0 Value => _value;

    [DebuggerHidden]
    public override bool Equals(object other)
    {
        var item = other as EquatableValue<T0>;
        return !ReferenceEquals(item, null) && EqualityComparer<T0>.Default.Equals(_value, item._value);
    }

    [DebuggerHidden]
    public override int GetHashCode()
    {
        // The constant offset keeps a wrapped default value from hashing to the same value as the
        // bare one.
        return 474908503 + EqualityComparer<T0>.Default.GetHashCode(_value);
    }

    [DebuggerHidden]
    public override string ToString()
    {
        return $"Item = {_value?.ToString()}";
    }
}
