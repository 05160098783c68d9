/// <summary>
/// Null-guarded helpers that apply a map, filter or side effect only when the value differs from
/// its type's default, so calls can chain without null checks. The test is object.Equals against
/// default(T), so for value types 0, false or a zeroed struct also count as missing. For example,
/// 0.MapIfNotDefault(x =&gt; x + 1) gives 0, not 1.
/// </summary>
internal static class FunctionalExtensions {
    public static TResult MapIfNotDefault<TInput, TResult>(this TInput input, System.Func<TInput, TResult> map) {
        if (object.Equals(input, default(TInput))) return default(TResult);
        return map(input);
    }

    public static TResult MapOrDefault<TInput, TResult>(this TInput input, System.Func<TInput, TResult> map, TResult fallback) {
        if (object.Equals(input, default(TInput))) return fallback;
        return map(input);
    }

    public static TInput FilterOrDefault<TInput>(this TInput input, System.Func<TInput, bool> predicate) {
        TInput empty = default;
        if (object.Equals(input, empty)) return empty;
        // A rejected value and a default input both come back as default, so the caller cannot
        // tell which case happened.
        return predicate(input) ? input : empty;
    }

    public static TInput FilterNotOrDefault<TInput>(this TInput input, System.Func<TInput, bool> predicate) {
        TInput empty = default;
        if (object.Equals(input, empty)) return empty;
        return predicate(input) ? empty : input;
    }

    public static TInput Tap<TInput>(this TInput input, System.Action<TInput> action) {
        TInput empty = default;
        if (object.Equals(input, empty)) return empty;
        action(input);
        return input;
    }
}
