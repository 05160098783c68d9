/*
 * Holds a name, a target type, parameter types and an optional flag, all set once in the
 * constructor and read back through getters.
 */
using System;

public sealed class TypeBinding
{
    private readonly string name;

    private readonly Type targetType;

    private readonly Type[] parameterTypes;

    private readonly bool isOptional;

    public TypeBinding(bool isOptional,
        string name,
         Type targetType,
          params Type[] parameterTypes)
    {
        this.isOptional = isOptional;
        this.name = name;
        this.targetType = targetType;
        // The array is stored and returned by reference; calling with no trailing types gives an
        // empty array, while an explicit null stays null.
        this.parameterTypes = parameterTypes;
    }

    public string GetName()
    {
        var l = this;
        return l.name;
    }

    public Type GetTargetType()
    {
        var l = this;
        return l.targetType;
    }

    public Type[] GetParameterTypes()
    {
        var l = this;
        return l.parameterTypes;
    }

    public bool IsOptional()
    {
        var l = this;
        return l.isOptional;
    }
}
