using PortfolioManager.BusinessModel;
using PortfolioManager.Formula.Core;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

/// <summary>
/// Built once per process by the static constructor; lookups afterwards only read the shared
/// dictionary.
/// </summary>
public sealed class FunctionRegistry
{
    private static readonly Dictionary<string, FunctionInfo> functionInfos;

    static FunctionRegistry()
    {
        FunctionRegistry.functionInfos = new Dictionary<string, FunctionInfo>();

        // An exception thrown while registering leaves the type unusable, and later uses throw
        // TypeInitializationException.
        FunctionRegistry.RegisterFunctions(FunctionRegistry.FunctionInfos);
    }

    public static Dictionary<string, FunctionInfo> FunctionInfos
    {
        get
        {
            return FunctionRegistry.functionInfos;
        }
    }

    private static void RegisterFunctions(Dictionary<string, FunctionInfo> functions)
    {
        // Only IFunction types in this assembly that the formula registration allows are picked
        // up.
        foreach (Type type in from candidate in ReflectionHelper.GetAssignableTypes(ReflectionHelper.GetExecutingAssembly(), typeof(IFunction))
                              where FormulaRegistration.GetRegistry().IsAllowed(candidate)
                              select candidate)
        {
            string name = StaticPropertyReader2.GetStaticName(type);
            string description = StaticPropertyReader2.GetStaticDescription(type);
            string[] parameterNames = StaticPropertyReader2.GetStaticStringArray(type);
            // Each function type must declare public Evaluate and CreateEvaluateDelegate methods. If either is
            // missing, GetMethod returns null and registration fails with a
            // NullReferenceException.
            MethodInfo method = type.GetMethod("Evaluate");
            ParameterInfo[] parameters = method.GetParameters();
            // Parameters that can receive an IBusinessModelState are left out, so the recorded
            // list holds only the arguments a formula supplies.
            List<Type> parameterTypes = CollectionExtensions.AsReusable<Type>(
                from parameter in parameters
                where !parameter.ParameterType.IsAssignableFrom(typeof(IBusinessModelState))
                select parameter.ParameterType);
            Type returnType = method.ReturnType;
            MethodInfo createMethod = type.GetMethod("CreateEvaluateDelegate");
            FunctionInfo value = new FunctionInfo(name, description, returnType, parameterTypes, parameterNames, FunctionRegistry.CreateFactory(createMethod));
            // Add throws on a duplicate name, so two function types with the same static name stop
            // startup.
            functions.Add(name, value);
        }
    }

    /// <summary>
    /// Compiles Create into a delegate once, so creating a function later costs no reflection.
    /// Create must be static and take exactly one IBusinessModelState.
    /// </summary>
    private static Func<IBusinessModelState, Delegate> CreateFactory(MethodInfo createMethod)
    {
        ParameterExpression parameterExpression = Expression.Parameter(typeof(IBusinessModelState), "bizModelState");
        MethodCallExpression body = Expression.Call(null, createMethod, new Expression[]
        {
            parameterExpression
        });
        return Expression.Lambda<Func<IBusinessModelState, Delegate>>(body, new ParameterExpression[]
        {
            parameterExpression
        }).Compile();
    }
}
