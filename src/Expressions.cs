/*
 * SequenceFunction is a callable script object in the formula engine. Create builds it with a
 * definition scope and two members, and Register adds a member that wraps FirstAsBoolean. Calling
 * the function goes through Resolve, which builds a new object whose prototype is the definition
 * scope. A single number argument gives a sized object, and a single list element has its items
 * added one by one. Any other arguments are filled in by the scope's Populate. GridParameterEditor
 * gathers cached column business models and writes parameters to all of them.
 */
using System.Collections;
using System.Linq;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;

internal sealed partial class SequenceFunction : ArgumentFunction, IExpressionFactory
{
    /// <summary>
    /// The scope created in Create, used as the prototype of each object Resolve builds and as the
    /// target of Populate.
    /// </summary>
    private Scope definition;

    public SequenceFunction(FormulaEngine engine)
        : base(engine, null, null, false)
    {
    }

    public Scope GetDefinition()
    {
        return this.definition;
    }

    private void SetDefinition(Scope scope)
    {
        definition = scope;
    }

    public static SequenceFunction Create(FormulaEngine engine)
    {
        SequenceFunction function = new SequenceFunction(engine);
        function.SetExtensible(true);
        function.SetPrototype(engine.GetFunctionConstructor().GetPrototypeObject());
        // This must run before the next member is set, which reads GetDefinition and would
        // otherwise store null.
        function.SetDefinition(Scope.Create(engine, function));
        function.SetMember(StringResolver.GetString(-997473114), 1, false, false, false);
        function.SetMember(StringResolver.GetString(-997472913), (FormulaValue)(ScriptObject)function.GetDefinition(), false, false, false);
        return function;
    }

    public void Register()
    {
        // The member is declared with arity 1 and calls FirstAsBoolean.
        SetMember(StringResolver.GetString(-997472929), (FormulaValue)(ScriptObject)new DelegateFormulaFunction(GetEngine(), FirstAsBoolean, 1), true, false, true);
    }

    private FormulaValue FirstAsBoolean(FormulaValue self, FormulaValue[] arguments)
    {
        // Without arguments the result is false rather than an index read.
        if (arguments.Length == 0)
        {
            return false;
        }
        return ArrayExtensions.GetAt(arguments, 0).ToBoolean();
    }

    public override FormulaValue Invoke(FormulaValue self, FormulaValue[] arguments)
    {
        return Resolve(arguments);
    }

    public ScriptObject Resolve(FormulaValue[] arguments)
    {
        FunctionBuilder builder = new FunctionBuilder(GetEngine());
        builder.SetPrototype(GetDefinition());
        builder.SetExtensible(true);

        if (arguments.Length == 1 && ArrayExtensions.GetAt(arguments, 0).IsNumber())
        {
            uint size = ValueConverter2.ToUInt32(ArrayExtensions.GetAt(arguments, 0));
            // The argument must survive the uint conversion unchanged. For example, 4 converts to
            // 4 and passes, while a value the conversion alters is rejected with a type error.
            if (!ValueConverter2.ToDouble(ArrayExtensions.GetAt(arguments, 0)).Equals((double)size))
            {
                throw new ValidationFailedException(GetEngine().GetTypeError(), StringResolver.GetString(-997472947));
            }
            builder.SetMember(StringResolver.GetString(-997473114), size, true, false, false);
            return builder;
        }

        if (arguments.Length == 1 && ArrayExtensions.GetAt(arguments, 0).Is<ListElement>())
        {
            IEnumerable items = ArrayExtensions.GetAt(arguments, 0).As<ListElement>().GetContext() as IEnumerable;
            // A non-enumerable context returns the builder without any size member set.
            if (items == null)
            {
                return builder;
            }
            // The result is a separate object. An empty argument list takes the fallback branch
            // below, so it starts with size member 0 and an empty Populate.
            ScriptObject result = GetEngine().GetSequenceFunction().Resolve(ArrayExtensions.Empty);
            foreach (object item in items)
            {
                FormulaValue element = FormulaValue.FromObject(GetEngine(), item);
                // Each item is appended by populating with a one-element argument array.
                GetEngine().GetSequenceFunction().GetDefinition().Populate(result, ArrayExtensions.Identity(new FormulaValue[] { element }));
            }
            return result;
        }

        // This covers zero arguments, several arguments, or one that is neither a number nor a
        // list element.
        builder.SetMember(StringResolver.GetString(-997473114), 0, true, false, false);
        GetDefinition().Populate((FormulaValue)(ScriptObject)builder, arguments);
        return builder;
    }
}

public sealed class GridParameterEditor : BusinessModelCollection<CustomGridColumn>
{
    private readonly CustomGridObject customGridObject;

    /// <summary>
    /// Holds one business model per column of the grid, taken from the model cache.
    /// </summary>
    public GridParameterEditor(IBusinessModelState businessModelState, CustomGridObject customGridObject)
        : base(businessModelState)
    {
        this.customGridObject = customGridObject;
        AddRange(customGridObject.CustomGridColumnObjects.Select(column => businessModelState.BusinessModelCache.GetOrCreateCustomGridColumn(businessModelState, column)).ToList());
    }

    public void SetParameter(string key, object value)
    {
        foreach (CustomGridColumn businessModel in this.BusinessModels)
        {
            // The same key is written to every column's parameters, overwriting any earlier value.
            businessModel.Parameters[key] = value;
        }
    }

    public void FilterEnabled(bool enabled)
    {
        // The predicate matches columns whose IsEnabled equals the given flag.
        AddFilter(column => column.IsEnabled == enabled);
    }
}
