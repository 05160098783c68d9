/*
 * Collects three kinds of rules and then tests a type against all of them. A type passes only if
 * at least one registered matcher accepts it and both ReflectionHelper checks succeed. Those
 * checks run against array snapshots of the argument specs and type bindings taken at call time,
 * so rules can be added in any order before IsAllowed is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public sealed class LicenseRegistry
{
    private readonly List<TypeBinding> _typeBindings;
    private readonly List<ArgumentSpec> _argumentSpecs;
    private readonly List<TypeMatcher> _typeMatchers;

    public LicenseRegistry()
    {
        _typeBindings = new List<TypeBinding>();
        _argumentSpecs = new List<ArgumentSpec>();
        _typeMatchers = new List<TypeMatcher>();
    }

    public void AddRule(bool isRequired, string name, Type type)
    {
        var intendedPropertyTypeData = new ArgumentSpec(isRequired, name, type);
        _argumentSpecs.Add(intendedPropertyTypeData);
    }

    public void AddTypeRule(bool isRequired, string name, Type type, Type[] types)
    {
        var constructorParameterData = new TypeBinding(isRequired, name, type, types);
        _typeBindings.Add(constructorParameterData);
    }

    public void AddMemberRule(TypeMatcher filterOperator)
    {
        _typeMatchers.Add(filterOperator);
    }

    public bool IsAllowed(Type type)
    {
        // With no matchers registered, Any returns false, so every type is rejected whatever the
        // other rules say.
        bool result = _typeMatchers.Any(f => f.IsAllowed(type));
        if (!result)
        {
            return false;
        }

        // && skips the method check when the property check already fails.
        result = ReflectionHelper.HasProperties(type, _argumentSpecs.ToArray()) && ReflectionHelper.HasMethods(type, _typeBindings.ToArray());
        return result;
    }
}
