/*
 * Picks which reflected method or constructor a formula call should invoke. The constructor wraps
 * each MethodBase once, recording its parameters and whether the last one is a params array.
 * GetCandidates keeps overloads whose arity fits and tries fixed-arity ones before params ones. It
 * returns the first whose argument runtime types match the parameter types exactly, or else every
 * fitting candidate in that order. Results are yielded lazily, so nothing is evaluated until the
 * caller enumerates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

internal sealed class OverloadResolver
{
    private readonly MethodInfoHolder[] methods;

    public OverloadResolver(MethodBase[] methods)
    {
        this.methods = methods.Select(method =>
        {
            ParameterInfo[] parameters = method.GetParameters();
            return new MethodInfoHolder
            {
                Method = new ClrMethodInvoker(method),
                Parameters = parameters,
                IsVarArgs = IsParamsMethod(parameters)
            };
        }).ToArray();
    }

    public IEnumerable<ExpressionState> GetCandidates(FormulaEngine engine, FormulaValue[] arguments)
    {
        // OrderBy on a bool puts false first and is stable, so fixed-arity overloads come before
        // params overloads, each group in declaration order.
        MethodInfoHolder[] candidates = methods
            .Where(method => MatchesArgumentCount(method, arguments))
            .OrderBy(method => method.IsVarArgs)
            .ToArray();

        // A lone candidate with no parameters is returned without any type check; when no
        // candidate fits, nothing is yielded.
        if (candidates.Length == 1 && !CollectionHelpers.ArrayHasItems(candidates[0].Parameters))
        {
            yield return new ExpressionState { Method = candidates[0], Arguments = arguments };
            yield break;
        }

        var candidateArguments = new FormulaValue[candidates.Length][];

        for (int i = 0; i < candidates.Length; i++)
        {
            MethodInfoHolder candidate = candidates[i];
            // Params candidates get their arguments repacked; the others share the caller's array.
            candidateArguments[i] = candidate.IsVarArgs
                ? PackParamsArguments(engine, candidate.Parameters, arguments)
                : arguments;

            object[] values = candidateArguments[i].Select(argument => argument.ToObject()).ToArray();
            bool exactMatch = true;

            // The value count equals the parameter count here: arity was checked, and packing
            // leaves fixed arguments plus one array.
            for (int j = 0; j < values.Length; j++)
            {
                object value = values[j];
                Type parameterType = candidate.Parameters[j].ParameterType;

                // A null fits any reference type or Nullable<T> but fails, for example, an int
                // parameter.
                if (value == null)
                {
                    if (AcceptsNull(parameterType))
                    {
                        continue;
                    }

                    exactMatch = false;
                    break;
                }

                // Runtime types must be identical, so a string argument does not exactly match an
                // object parameter.
                if (value.GetType() != parameterType)
                {
                    exactMatch = false;
                    break;
                }
            }

            if (exactMatch)
            {
                yield return new ExpressionState { Method = candidate, Arguments = candidateArguments[i] };
                yield break;
            }
        }

        // With no exact match, the caller gets every candidate with its prepared arguments and
        // decides.
        for (int i = 0; i < candidates.Length; i++)
        {
            yield return new ExpressionState { Method = candidates[i], Arguments = candidateArguments[i] };
        }
    }

    private static bool MatchesArgumentCount(MethodInfoHolder method, FormulaValue[] arguments)
    {
        if (method.IsVarArgs)
        {
            // For (int a, params object[] b), fixedCount is 1, so one or more arguments fit and
            // zero do not.
            int fixedCount = method.Parameters.Length - 1;
            return arguments.Length >= fixedCount;
        }

        return method.Parameters.Length == arguments.Length;
    }

    private static FormulaValue[] PackParamsArguments(FormulaEngine engine, ParameterInfo[] parameters, FormulaValue[] arguments)
    {
        // With parameters (a, params b) and arguments x, y, z, packed is [x] and rest is [y, z],
        // giving [x, array(y, z)].
        int fixedCount = parameters.Length - 1;
        List<FormulaValue> packed = arguments.Take(fixedCount).ToList();
        List<FormulaValue> rest = arguments.Skip(fixedCount).ToList();

        // A single trailing argument that is already an array passes through unchanged; an empty
        // rest still gets an empty array appended.
        if (rest.Count == 1 && CollectionHelpers.ListFirstOrDefault(rest).IsArray())
        {
            return arguments;
        }

        var array = engine.GetArrayConstructor().CreateArray(ArrayExtensions.Empty);
        engine.GetArrayConstructor().GetArrayOperations().Push(array, rest.ToArray());
        packed.Add(array);
        return packed.ToArray();
    }

    private static bool IsParamsMethod(ParameterInfo[] parameters)
    {
        if (parameters.Length == 0)
        {
            return false;
        }

        // C# marks a params parameter with ParamArrayAttribute, which is how one is recognised.
        return Attribute.IsDefined(parameters.Last(), typeof(ParamArrayAttribute));
    }

    private static bool AcceptsNull(Type type)
    {
        if (!type.IsValueType)
        {
            return true;
        }

        return Nullable.GetUnderlyingType(type) != null;
    }
}
