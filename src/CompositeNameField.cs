/*
 * A script-engine object that carries three name parts and formats them into one display string.
 * Create builds the object. It picks a prototype by name and defines a source member plus two
 * members that start empty. RegisterExpression adds a function member backed by
 * ComputeDisplayValue. That function reads three members of the object it is called on and joins
 * whichever ones are not blank.
 */
using System;

internal sealed partial class CompositeNameField : StringConstantNode
{
    public CompositeNameField(FormulaEngine engine, string name)
        : base(engine, name)
    {
    }

    /// <summary>
    /// A name that equals the resolved string gets the string types' default prototype; any other
    /// name gets the object constructor's prototype.
    /// </summary>
    public static CompositeNameField Create(FormulaEngine engine, ScriptObject source, string name)
    {
        CompositeNameField field = new CompositeNameField(engine, name);
        field.SetExtensible(true);
        if (name != StringResolver.GetString(-997472284))
        {
            field.SetPrototype(engine.GetObjectConstructor().GetPrototypeObject());
        }
        else
        {
            field.SetPrototype(engine.GetStringTypes().GetDefaultPrototype());
        }
        field.DefineProperty(StringResolver.GetString(-997473005), source, true, false, true);
        field.DefineProperty(StringResolver.GetString(-997469449), string.Empty, true, false, true);
        // Same flags as the line above, except the second flag is true here.
        field.DefineProperty(StringResolver.GetString(-997469467), string.Empty, true, true, true);
        return field;
    }

    /// <summary>
    /// The function member only exists after this is called.
    /// </summary>
    public void RegisterExpression()
    {
        DefineProperty(StringResolver.GetString(-997472990), (FormulaValue)(ScriptObject)new DelegateFormulaFunction(GetEngine(), new Func<FormulaValue, FormulaValue[], FormulaValue>(ComputeDisplayValue)), true, false, true);
    }

    /// <summary>
    /// Throws ValidationFailedException with the engine's type error if thisValue is not a script
    /// object. Null or undefined members count as empty, and whitespace-only text counts as blank.
    /// </summary>
    public FormulaValue ComputeDisplayValue(FormulaValue thisValue, FormulaValue[] arguments)
    {
        ScriptObject target = thisValue.As<ScriptObject>(new Action<FormulaValue>(value =>
        {
            throw new ValidationFailedException(GetEngine().GetTypeError());
        }));

        FormulaValue firstValue = target.GetMember(StringResolver.GetString(-997469487));
        string first = firstValue.IsNullOrUndefined() ? string.Empty : ValueConverter2.ToText(firstValue);

        FormulaValue secondValue = target.GetMember(StringResolver.GetString(-997469449));
        string second = secondValue.IsNullOrUndefined() ? string.Empty : ValueConverter2.ToText(secondValue);

        FormulaValue thirdValue = target.GetMember(StringResolver.GetString(-997469467));
        string third = thirdValue.IsNullOrUndefined() ? string.Empty : ValueConverter2.ToText(thirdValue);

        // Each branch tests one pattern of blank parts: a single non-blank part is returned as is,
        // and two parts use a two-slot format. For example, "A", " ", "C" formats "A" and "C" with
        // the same format used for the second-and-third pair.
        if (string.IsNullOrWhiteSpace(first) && string.IsNullOrWhiteSpace(second) && string.IsNullOrWhiteSpace(third))
            return string.Empty;
        if (!string.IsNullOrWhiteSpace(first) && string.IsNullOrWhiteSpace(second) && string.IsNullOrWhiteSpace(third))
            return first;
        if (string.IsNullOrWhiteSpace(first) && !string.IsNullOrWhiteSpace(second) && string.IsNullOrWhiteSpace(third))
            return second;
        if (string.IsNullOrWhiteSpace(first) && string.IsNullOrWhiteSpace(second) && !string.IsNullOrWhiteSpace(third))
            return third;
        if (!string.IsNullOrWhiteSpace(first) && !string.IsNullOrWhiteSpace(second) && string.IsNullOrWhiteSpace(third))
            return string.Format(StringResolver.GetString(-997472489), first, second);
        if (string.IsNullOrWhiteSpace(first) && !string.IsNullOrWhiteSpace(second) && !string.IsNullOrWhiteSpace(third))
            return string.Format(StringResolver.GetString(-997469494), second, third);
        if (!string.IsNullOrWhiteSpace(first) && string.IsNullOrWhiteSpace(second) && !string.IsNullOrWhiteSpace(third))
            return string.Format(StringResolver.GetString(-997469494), first, third);
        // Reached only when all three parts are non-blank.
        return string.Format(StringResolver.GetString(-997469512), first, second, third);
    }
}
