/*
 * Decides whether a type passes a set of checks: optional constructibility, assignability to every
 * required type, then property rules and method rules. Rules build up through the Add methods, and
 * IsAllowed reads the lists on every call, so rules added later affect later checks.
 */
using System;
using System.Collections.Generic;

public sealed class TypeMatcher
{
    private readonly List<TypeBinding> constructors;
    private readonly List<ArgumentSpec> classifications;
    private readonly List<Type> requiredTypes;
    private readonly bool constrainToConstructibleTypes;

    public TypeMatcher(bool constrainToConstructibleTypes)
    {
        constructors = new List<TypeBinding>();
        classifications = new List<ArgumentSpec>();
        requiredTypes = new List<Type>();
        this.constrainToConstructibleTypes = constrainToConstructibleTypes;
    }

    /// <summary>
    /// Plain rules feed the property check and constructed rules feed the method check in
    /// IsAllowed.
    /// </summary>
    public void AddPlainRule(bool isAssignableFrom, string name, Type type)
    {
        var classification = new ArgumentSpec(isAssignableFrom, name, type);

        classifications.Add(classification);
    }

    public void AddConstructedRule(bool isAssignableFrom, string name, Type type, Type[] types)
    {
        var constructor = new TypeBinding(isAssignableFrom, name, type, types);

        constructors.Add(constructor);
    }

    public void AddRequiredType(Type type)
    {
        requiredTypes.Add(type);
    }

    /// <summary>
    /// Checks stop at the first failure; with no required types the loop passes any type, and
    /// method rules are checked only after property rules pass.
    /// </summary>
    public bool IsAllowed(Type type)
    {
        if (constrainToConstructibleTypes && !ReflectionHelper.IsConstructible(type))
        {
            return false;
        }

        foreach (var requiredType in requiredTypes)
        {
            if (!requiredType.IsAssignableFrom(type))
            {
                return false;
            }
        }

        if (ReflectionHelper.HasProperties(type, classifications.ToArray()))
        {
            return ReflectionHelper.HasMethods(type, constructors.ToArray());
        }

        return false;
    }
}
