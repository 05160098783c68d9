/*
 * Holds a formula variable's trimmed name, its type T, a display name for that type and a default
 * value, which both GetValue and DefaultValueAsObject return.
 */
using System;
using PortfolioManager.Formula.Parameter;

/// <summary>
///   Represents a typed variable entry of a formula.
/// </summary>
/// <typeparam name="T">The variable data type.</typeparam>
public sealed class TypedVariableEntry<T> : VariableEntryBase
{
    private readonly string mName;
    private readonly Type mType;
    private readonly string mTypePrettyPrinted;
    private readonly T mDefaultValue;

    public TypedVariableEntry(string name, T defaultValue)
    {
        // Trimmed once here, so Name never has leading or trailing spaces.
        mName = name.Trim();
        mType = typeof(T);
        mDefaultValue = defaultValue;
        mTypePrettyPrinted = TypeNameMap.GetTypeName(mType);
    }

    public override string Name
    {
        get { return mName; }
    }
    public override Type Type
    {
        get { return mType; }
    }
    public override string TypePrettyPrinted
    {
        get { return mTypePrettyPrinted; }
    }

    public T GetValue()
    {
        return mDefaultValue;
    }

    public override object DefaultValueAsObject
    {
        // Boxes the value when T is a value type.
        get { return mDefaultValue; }
    }
}
