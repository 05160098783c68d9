using System;
using System.Globalization;
using System.Linq;
using System.Reflection;

/// <summary>A .NET method or constructor, invoked with .NET arguments.</summary>
internal sealed class ClrMethodInvoker
{
    private readonly MethodBase method;

    public ClrMethodInvoker(MethodBase method)
    {
        this.method = method;
    }

    public MethodBase GetMethod() => method;

    /// <summary>Calls the method on a target (null for static ones), or the constructor.</summary>
    public object Invoke(FormulaEngine engine, object target, object[] arguments)
    {
        ConstructorInfo constructor = method as ConstructorInfo;
        if (constructor != null)
        {
            return constructor.Invoke(arguments);
        }

        return method.Invoke(method.IsStatic ? null : target, arguments);
    }
}

/// <summary>One overload of a .NET method: its invoker, parameters and whether it takes params.</summary>
internal sealed class MethodInfoHolder
{
    public ClrMethodInvoker Method;
    public ParameterInfo[] Parameters;
    public bool IsVarArgs;
}

/// <summary>An overload chosen for a call, with the arguments arranged for it.</summary>
internal sealed class ExpressionState
{
    public MethodInfoHolder Method;
    public FormulaValue[] Arguments;
}

/// <summary>
/// The methods of one name of a .NET type as a formula function: the first overload whose
/// parameters take the converted arguments is called on the this value's .NET object.
/// </summary>
internal sealed class ExpressionInvoker : ArgumentFunction
{
    private readonly OverloadResolver methods;

    public ExpressionInvoker(FormulaEngine engine, OverloadResolver methods)
        : base(engine, null, null, false)
    {
        this.methods = methods;
        SetPrototype(engine.GetFunctions().GetPrototypeObject());
    }

    public override FormulaValue Invoke(FormulaValue thisObject, FormulaValue[] arguments)
    {
        foreach (ExpressionState candidate in methods.GetCandidates(GetEngine(), arguments))
        {
            object[] values = new object[candidate.Arguments.Length];
            try
            {
                for (int i = 0; i < candidate.Arguments.Length; i++)
                {
                    Type parameterType = candidate.Method.Parameters[i].ParameterType;
                    values[i] = parameterType == typeof(FormulaValue)
                        ? candidate.Arguments[i]
                        : GetEngine().GetConverter().Convert(candidate.Arguments[i].ToObject(), parameterType, CultureInfo.InvariantCulture);
                }
            }
            catch
            {
                continue;
            }

            try
            {
                return FormulaValue.FromObject(GetEngine(), candidate.Method.Method.Invoke(GetEngine(), thisObject.ToObject(), values));
            }
            catch (TargetInvocationException exception)
            {
                throw exception.InnerException ?? exception;
            }
        }

        throw new ValidationFailedException(GetEngine().GetTypeError(), "No public method takes these arguments.");
    }
}

/// <summary>A pair of values (a type and one of its members).</summary>
internal sealed class Pair<T1, T2>
{
    public Pair(T1 first, T2 second)
    {
        First = first;
        Second = second;
    }

    public T1 First { get; }
    public T2 Second { get; }
}
