/*
 * Base for script functions that carry aliases, a category and an aggregate flag, with Invoke left
 * to subclasses. It adds a parent-chain test, IsNestedIn, and wraps member lookup so one
 * particular member name cannot yield an aggregate function; numeric indexes pass through that
 * same check.
 */
using System.Globalization;

internal abstract class ArgumentFunction : ScriptObject, IExpressionEvaluator
{
    private readonly ProviderChain _category;

    private readonly string[] _aliases;

    private readonly bool _isAggregate;

    public abstract FormulaValue Invoke(FormulaValue target, FormulaValue[] arguments);

    protected ArgumentFunction(FormulaEngine engine, string[] aliases, ProviderChain category, bool isAggregate) : base(engine)
    {
        _aliases = aliases;
        _category = category;
        _isAggregate = isAggregate;
    }

    /// <summary>
    /// Returns the same resolved string for every instance, whatever its aliases or category.
    /// </summary>
    public override string Name()
    {
        return StringResolver.GetString(-997469371);
    }

    public ProviderChain Category()
    {
        return _category;
    }

    public string[] Aliases()
    {
        return _aliases;
    }

    public bool IsAggregate()
    {
        return _isAggregate;
    }

    /// <summary>
    /// Climbs from value's Parent(), not from value itself, looking for the object stored under a
    /// particular member of this function; value equal to that object, a non-ScriptObject value or
    /// a chain ending in null all give false. A member that is not an object, or a null object,
    /// throws ValidationFailedException.
    /// </summary>
    public virtual bool IsNestedIn(FormulaValue value)
    {
        ScriptObject current = value.As<ScriptObject>();
        if (current == null)
        {
            return false;
        }
        FormulaValue parentValue = GetMember(StringResolver.GetString(-997472913));
        if (!parentValue.IsObject())
        {
            string message = string.Format(StringResolver.GetString(-997469390), ValueConverter2.ToText(parentValue));
            throw new ValidationFailedException(GetEngine().CreateError(), message);
        }
        ScriptObject parent = parentValue.AsObject();
        if (parent == null)
        {
            throw new ValidationFailedException(GetEngine().CreateError());
        }
        do
        {
            current = current.Parent();
            if (current == null)
            {
                return false;
            }
        }
        while (!ReferenceEquals(current, parent));
        return true;
    }

    /// <summary>
    /// Index 7 becomes "7" with no culture-specific formatting, then goes through the string lookup
    /// and its aggregate check.
    /// </summary>
    public override FormulaValue GetMember(uint index)
    {
        return GetMember(index.ToString(CultureInfo.InvariantCulture));
    }

    public override FormulaValue GetMember(string name)
    {
        FormulaValue result = base.GetMember(name);
        ArgumentFunction function = result.As<ArgumentFunction>();
        if (name == StringResolver.GetString(-997473152) && function != null && function.IsAggregate())
        {
            throw new ValidationFailedException(GetEngine().CreateError());
        }
        return result;
    }
}
