using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

/// <summary>
/// Runs formula text: parses it, binds its declarations in the global scope and runs its
/// statements, keeping the value of the last one. Registered functions, enums and variables live on
/// the global object. Statement and recursion limits come from the options.
/// </summary>
public sealed partial class FormulaEngine
{
    private readonly FormulaEngineOptions options = new FormulaEngineOptions();
    private readonly ScriptObject globalObject;
    private readonly ProviderChain globalScope;
    private readonly ScriptScope objectSet;
    private readonly FunctionSet functionSet;
    private readonly ArraySet arraySet;
    private readonly Stack<ScopeContext> contexts = new Stack<ScopeContext>();
    private readonly Dictionary<Type, TypeBinder> typeBinders = new Dictionary<Type, TypeBinder>();
    private readonly Dictionary<string, Type> typesByPath = new Dictionary<string, Type>();
    private readonly ExpressionEvaluator statements;
    private readonly FormulaTypeConverter converter = new FormulaTypeConverter();
    private FormulaValue result = FormulaValue.Undefined;
    private ModelBase currentNode;
    private int statementCount;
    private int callDepth;
    private ReportElementBuilder stringConstructor;

    public FormulaEngine()
        : this(null)
    {
    }

    public FormulaEngine(Action<FormulaEngineOptions> configure)
    {
        if (configure != null)
        {
            configure(options);
        }

        objectSet = new ScriptScope(this);
        functionSet = new FunctionSet(this);
        arraySet = new ArraySet(this);
        globalObject = new ScriptObject(this);
        globalObject.SetPrototype(objectSet.GetPrototypeObject());
        globalObject.SetExtensible(true);
        globalScope = ProviderChain.CreateWrapped(this, globalObject, null, false);
        contexts.Push(new ScopeContext(globalScope, globalScope, FormulaValue.FromObject(this, globalObject)));
        statements = new ExpressionEvaluator(this);
    }

    internal FormulaEngineOptions Options() => options;
    internal FormulaEngineOptions GetOptions() => options;

    internal ScopeContext Scopes() => contexts.Peek();

    internal ScriptObject GetGlobalObject() => globalObject;
    internal ScriptScope GetObjectConstructor() => objectSet;
    internal ScriptScope ObjectConstructor() => objectSet;

    /// <summary>The engine's String constructor, made on first use.</summary>
    internal ReportElementBuilder GetStringTypes()
    {
        if (stringConstructor == null)
        {
            stringConstructor = ReportElementBuilder.Create(this);
        }

        return stringConstructor;
    }
    internal ArraySet GetArrayConstructor() => arraySet;
    internal FunctionSet GetFunction() => functionSet;
    internal FunctionSet GetFunctionObject() => functionSet;
    internal FunctionSet GetFunctionConstructor() => functionSet;
    internal ProviderChain RootScope => globalScope;
    internal ScopeContext GetGlobalScope() => contexts.Last();
    internal FunctionSet GetFunctions() => functionSet;
    internal FormulaTypeConverter GetConverter() => converter;
    internal IFormatConverter GetFormatConverter() => converter;

    /// <summary>The node being run now, for positions in errors.</summary>
    internal ModelBase GetModel() => currentNode;

    /// <summary>The members of a .NET type as the engine binds them, made once per type.</summary>
    internal TypeBinder GetTypeBinder(Type type)
    {
        TypeBinder binder;
        if (!typeBinders.TryGetValue(type, out binder))
        {
            binder = new TypeBinder(type);
            typeBinders.Add(type, binder);
        }

        return binder;
    }

    /// <summary>The .NET types found by path so far; a null entry marks a path searched in vain.</summary>
    internal Dictionary<string, Type> GetTypeCache() => typesByPath;

    // The error functions: each makes an error object of its kind.
    internal IExpressionFactory GetTypeError() => new ErrorFunction(this, "TypeError");
    internal IExpressionFactory TypeError() => GetTypeError();
    internal IExpressionFactory CreateTypeError() => GetTypeError();
    internal IExpressionFactory GetSyntaxError() => new ErrorFunction(this, "SyntaxError");
    internal IExpressionFactory GetRangeError() => new ErrorFunction(this, "RangeError");
    internal IExpressionFactory GetReferenceError() => new ErrorFunction(this, "ReferenceError");
    internal IExpressionFactory CreateError() => new ErrorFunction(this, "Error");

    /// <summary>Registers a .NET type (its constructors, static members or enum names) under a name.</summary>
    public void AddFunction(string name, Type type)
    {
        globalObject.DefineProperty(name, ReflectedType.Create(this, type), true, false, true);
    }

    /// <summary>Registers a .NET delegate as a function under a name.</summary>
    public void AddFunction(string name, Delegate function)
    {
        globalObject.DefineProperty(name, new DelegateFunction(this, function), true, false, true);
    }

    /// <summary>Sets a global variable; a later call with the same name replaces the value.</summary>
    public void AddTemporaryVariable(string name, object value)
    {
        globalObject.DefineProperty(name, FormulaValue.FromObject(this, value), true, true, true);
    }

    public void SetVariable(string name, object value) => AddTemporaryVariable(name, value);

    public void RemoveTemporaryVariable(string name)
    {
        globalObject.Delete(name, false);
    }

    /// <summary>The value of the last statement the last Evaluate ran.</summary>
    public FormulaValue GetResult() => result;

    internal FormulaValue Evaluate() => result;

    /// <summary>Runs formula text (a step hook's condition) and returns the engine for its result.</summary>
    internal FormulaEngine Compile(string code) => Evaluate(code);

    internal ScopeContext GetScope() => Scopes();

    /// <summary>
    /// Parses formula text without running it; a syntax error gives false and the parser's
    /// exception (its message names the line).
    /// </summary>
    public bool TryParse(string code, out Exception exception)
    {
        try
        {
            new FormulaParser().Parse(code);
            exception = null;
            return true;
        }
        catch (ParseException e)
        {
            exception = e;
            return false;
        }
    }

    /// <summary>
    /// Parses and runs formula text. A syntax error throws ParseException; a value thrown by the
    /// formula and not caught leaves as ValidationFailedException.
    /// </summary>
    public FormulaEngine Evaluate(string code)
    {
        LinkedModelSet program = new FormulaParser().Parse(code);
        statementCount = 0;
        callDepth = 0;
        result = FormulaValue.Undefined;

        bool strict = options.IsStrict || program.IsEnabled;
        contexts.Push(new ScopeContext(globalScope, globalScope, FormulaValue.FromObject(this, globalObject), strict));
        try
        {
            PrepareInvocation(DeclarationKind.Global, program.GetItems(), program.GetSecondaryItems(), null, ArrayExtensions.Empty);
            EvaluationResult2 completion = statements.EvaluateBlock(program);
            if (completion.Kind() == ResultKind.Throw)
            {
                throw new ValidationFailedException(completion.GetValue(), completion.Location() != null ? completion.Location() : default(OptionalValue<SourceRange>));
            }

            if (completion.Kind() == ResultKind.Error)
            {
                completion.ErrorInfo().Throw();
            }

            result = completion.GetValue();
        }
        finally
        {
            contexts.Pop();
        }

        return this;
    }

    /// <summary>Runs one statement and counts it against the statement limit.</summary>
    internal EvaluationResult2 Execute(Expression2 node)
    {
        if (node == null)
        {
            return EvaluationResult2.Normal();
        }

        currentNode = node;
        if (options.MaxNumberOfStatementIterations > 0 && ++statementCount > options.MaxNumberOfStatementIterations)
        {
            throw new FormulaLimitException("The formula ran more than " + options.MaxNumberOfStatementIterations + " statements.");
        }

        if (node is SingleReferenceRecord) return statements.EvaluateSourceValue((SingleReferenceRecord)node);
        if (node is ItemGroup2) return statements.EvaluateAssignments((ItemGroup2)node);
        if (node is GroupNode) return statements.EvaluateGroup((GroupNode)node);
        if (node is InNode) return statements.EvaluateConditional((InNode)node);
        if (node is NotNode) return statements.EvaluateOptionalValue((NotNode)node);
        if (node is QueryNode) return statements.EvaluateForLoop((QueryNode)node);
        if (node is OrNode) return statements.EvaluateWhileLoop((OrNode)node);
        if (node is ReferenceGroup) return statements.EvaluateRepeat((ReferenceGroup)node);
        if (node is ExpressionNode) return statements.EvaluateForEach((ExpressionNode)node);
        if (node is LinkedItem) return statements.EvaluateStringName((LinkedItem)node);
        if (node is ValueBinding2) return statements.EvaluateStringLabel((ValueBinding2)node);
        if (node is ReferencedTag) return statements.EvaluateWithTarget((ReferencedTag)node);
        if (node is ChainedReferenceNode) return statements.EvaluateScoped((ChainedReferenceNode)node);
        if (node is BetweenNode) return statements.EvaluateSelect((BetweenNode)node);
        if (node is ThrowNode) return statements.EvaluateThrow((ThrowNode)node);
        if (node is ComparisonNode) return statements.EvaluateWithHandlers((ComparisonNode)node);
        if (node is LinkedModelSet) return statements.EvaluateBlock((LinkedModelSet)node);
        if (node is DebugNode) return statements.EvaluateDebugBreak((DebugNode)node);
        if (node is EmptyNode) return statements.VisitEmpty((EmptyNode)node);
        if (node is ChartSeriesNode) return EvaluationResult2.Normal();
        throw new ArgumentOutOfRangeException(nameof(node), node.GetType().Name);
    }

    /// <summary>
    /// Evaluates an expression. The result is a FormulaValue or, for a name or member, a
    /// CachedItemRequest that Resolve reads and Assign writes.
    /// </summary>
    internal object Evaluate(ComponentBase node)
    {
        currentNode = node;

        LabelledItem identifier = node as LabelledItem;
        if (identifier != null)
        {
            return ProviderChain.ResolveReference(Scopes().Current(), identifier.label, Scopes().IsStrict());
        }

        ValueCell literal = node as ValueCell;
        if (literal != null)
        {
            if (literal.Expression == (FormulaValue)null)
            {
                literal.Expression = FormulaValue.FromObject(this, literal.Value);
            }

            return literal.Expression;
        }

        if (node is BinaryNode) return EvaluateBinary((BinaryNode)node);
        if (node is MemberNode) return EvaluateMember((MemberNode)node);
        if (node is ItemSequence) return EvaluateCall((ItemSequence)node);
        if (node is AssignmentNode) return EvaluateAssignment((AssignmentNode)node);
        if (node is LogicalNode) return EvaluateLogical((LogicalNode)node);
        if (node is UnaryNode) return EvaluateUnary((UnaryNode)node);
        if (node is UpdateNode) return EvaluateUpdate((UpdateNode)node);

        ReferenceTriple conditional = node as ReferenceTriple;
        if (conditional != null)
        {
            return ValueConverter2.IsTruthy(Resolve(Evaluate(conditional.First)))
                ? Resolve(Evaluate(conditional.Second))
                : Resolve(Evaluate(conditional.Third));
        }

        SequenceNode sequence = node as SequenceNode;
        if (sequence != null)
        {
            FormulaValue last = FormulaValue.Undefined;
            foreach (ComponentBase item in sequence.Items)
            {
                last = Resolve(Evaluate(item));
            }

            return last;
        }

        if (node is ThisNode) return Scopes().ThisValue;

        ChildGroup array = node as ChildGroup;
        if (array != null)
        {
            return arraySet.CreateArray(array.Children
                .Select(child => child == null ? FormulaValue.Undefined : Resolve(Evaluate(child)))
                .ToArray());
        }

        ObjectNode objectNode = node as ObjectNode;
        if (objectNode != null)
        {
            ScriptObject created = objectSet.CreateObject();
            foreach (SettingsHolder2 property in objectNode.Properties)
            {
                created.DefineProperty(property.Options.GetValueText(), Resolve(Evaluate(property.Parent)), true, true, true);
            }

            return (FormulaValue)created;
        }

        QueryContext function = node as QueryContext;
        if (function != null)
        {
            return (FormulaValue)CreateFunction(function, Scopes().Current());
        }

        NewNode newNode = node as NewNode;
        if (newNode != null)
        {
            FormulaValue callee = Resolve(Evaluate(newNode.Callee));
            FormulaValue[] arguments = newNode.Arguments.Select(argument => Resolve(Evaluate(argument))).ToArray();
            IExpressionFactory factory = callee.As<IExpressionFactory>();
            if (factory == null)
            {
                throw new ValidationFailedException(GetTypeError(), "The value is not a constructor.");
            }

            return (FormulaValue)factory.Resolve(arguments);
        }

        throw new ArgumentOutOfRangeException(nameof(node), node.GetType().Name);
    }

    /// <summary>The value of an evaluated expression, reading a name or member where it is one.</summary>
    internal FormulaValue Resolve(object value)
    {
        FormulaValue formulaValue = value as FormulaValue;
        if (formulaValue != (FormulaValue)null)
        {
            return formulaValue;
        }

        EvaluationResult2 completion = value as EvaluationResult2;
        if (completion != null)
        {
            return completion.GetValue();
        }

        PortfolioManager.CachedItemRequest reference = value as PortfolioManager.CachedItemRequest;
        if (reference == null)
        {
            return FormulaValue.Undefined;
        }

        if (reference.IsUnresolvable())
        {
            throw new ValidationFailedException(GetReferenceError(), reference.GetName() + " is not defined");
        }

        FormulaValue baseValue = reference.GetItem();
        if (baseValue.IsPrimitive())
        {
            return ValueConverter2.ToScriptObject(this, baseValue).GetMember(reference.GetName());
        }

        SettingsStoreBase store = baseValue.As<SettingsStoreBase>();
        if (store != null)
        {
            return store.GetObject(reference.GetName(), reference.IsStrict());
        }

        return baseValue.AsObject().GetMember(reference.GetName());
    }

    /// <summary>Writes a value to a name or member.</summary>
    internal void Assign(PortfolioManager.CachedItemRequest reference, FormulaValue value)
    {
        if (reference.IsUnresolvable())
        {
            if (reference.IsStrict())
            {
                throw new ValidationFailedException(GetReferenceError(), reference.GetName() + " is not defined");
            }

            globalObject.SetValue(reference.GetName(), value, false);
            return;
        }

        FormulaValue baseValue = reference.GetItem();
        if (baseValue.IsPrimitive())
        {
            if (reference.IsStrict())
            {
                throw new ValidationFailedException(GetTypeError());
            }

            return;
        }

        SettingsStoreBase store = baseValue.As<SettingsStoreBase>();
        if (store != null)
        {
            store.SetObject(reference.GetName(), value, reference.IsStrict());
            return;
        }

        baseValue.AsObject().SetValue(reference.GetName(), value, reference.IsStrict());
    }

    /// <summary>The value of a binding: its value, or its getter's result.</summary>
    internal FormulaValue GetValue(BindingBase binding)
    {
        if (ReferenceEquals(binding, BindingBase.Undefined)) return FormulaValue.Undefined;
        if (!binding.IsAccessor()) return binding.Value ?? FormulaValue.Undefined;
        IExpressionEvaluator getter = binding.GetGetter() == null ? null : binding.GetGetter().As<IExpressionEvaluator>();
        return getter == null ? FormulaValue.Undefined : getter.Invoke(FormulaValue.Undefined, ArrayExtensions.Empty);
    }

    internal void SetVariable(PortfolioManager.CachedItemRequest reference, FormulaValue value) => Assign(reference, value);

    private object EvaluateMember(MemberNode node)
    {
        FormulaValue owner = Resolve(Evaluate(node.Owner));
        string name = node.Computed
            ? ValueConverter2.ToText(Resolve(Evaluate(node.Member)))
            : ((LabelledItem)node.Member).label;
        ValueConverter2.Validate(this, owner);
        return new PortfolioManager.CachedItemRequest(owner, name, Scopes().IsStrict());
    }

    private object EvaluateCall(ItemSequence node)
    {
        object callee = Evaluate(node.Leading);
        FormulaValue function = Resolve(callee);
        FormulaValue[] arguments = node.Rest.Select(argument => Resolve(Evaluate(argument))).ToArray();

        FormulaValue thisValue = FormulaValue.Undefined;
        PortfolioManager.CachedItemRequest reference = callee as PortfolioManager.CachedItemRequest;
        if (reference != null && !reference.GetItem().IsUndefined() && !reference.GetItem().Is<SettingsStoreBase>())
        {
            thisValue = reference.GetItem();
        }

        IExpressionEvaluator callable = function.As<IExpressionEvaluator>();
        if (callable == null)
        {
            string name = reference != null ? reference.GetName() : "The value";
            throw new ValidationFailedException(GetTypeError(), name + " is not a function");
        }

        if (options.MaxRecursionDepth > 0 && callDepth >= options.MaxRecursionDepth)
        {
            throw new FormulaLimitException("The formula called functions more than " + options.MaxRecursionDepth + " deep.");
        }

        callDepth++;
        try
        {
            return callable.Invoke(thisValue, arguments);
        }
        finally
        {
            callDepth--;
        }
    }

    private object EvaluateAssignment(AssignmentNode node)
    {
        PortfolioManager.CachedItemRequest target = Evaluate(node.Target) as PortfolioManager.CachedItemRequest;
        if (target == null)
        {
            throw new ValidationFailedException(GetReferenceError(), "Invalid left-hand side in assignment");
        }

        FormulaValue value;
        if (node.Operator == AssignmentOperatorKind.Assign)
        {
            value = Resolve(Evaluate(node.Value));
        }
        else
        {
            FormulaValue current = Resolve(target);
            FormulaValue operand = Resolve(Evaluate(node.Value));
            value = ApplyBinary(CompoundOperators[(int)node.Operator], current, operand);
        }

        Assign(target, value);
        return value;
    }

    private static readonly string[] CompoundOperators = { "=", "+", "-", "*", "/", "%", "&", "|", "^", "<<", ">>", ">>>" };

    private object EvaluateLogical(LogicalNode node)
    {
        FormulaValue left = Resolve(Evaluate(node.Left));
        bool truthy = ValueConverter2.IsTruthy(left);
        if (node.Operator == LogicalOperatorKind.And ? !truthy : truthy)
        {
            return left;
        }

        return Resolve(Evaluate(node.Right));
    }

    private object EvaluateBinary(BinaryNode node)
    {
        FormulaValue left = Resolve(Evaluate(node.Left));
        FormulaValue right = Resolve(Evaluate(node.Right));
        return ApplyBinary(node.Operator, left, right);
    }

    private FormulaValue ApplyBinary(string op, FormulaValue left, FormulaValue right)
    {
        FormulaValue compared;
        switch (op)
        {
            case "+": return ExpressionOperators.Add(left, right);
            case "-": return ExpressionOperators.Subtract(left, right);
            case "*": return ExpressionOperators.Multiply(left, right);
            case "/": return ExpressionOperators.Divide(left, right);
            case "%": return ExpressionOperators.Modulo(left, right);
            case "==": return ExpressionOperators.LooseEquals(left, right);
            case "!=": return !ExpressionOperators.LooseEquals(left, right);
            case "===": return ExpressionOperators.StrictEquals(left, right);
            case "!==": return !ExpressionOperators.StrictEquals(left, right);
            case "<":
                compared = ExpressionOperators.LessThan(left, right, true);
                return !compared.IsUndefined() && compared.IsTrue();
            case ">":
                compared = ExpressionOperators.LessThan(right, left, false);
                return !compared.IsUndefined() && compared.IsTrue();
            case "<=":
                compared = ExpressionOperators.LessThan(right, left, false);
                return !compared.IsUndefined() && !compared.IsTrue();
            case ">=":
                compared = ExpressionOperators.LessThan(left, right, true);
                return !compared.IsUndefined() && !compared.IsTrue();
            case "&": return (double)(ValueConverter2.ToInt32(left) & ValueConverter2.ToInt32(right));
            case "|": return (double)(ValueConverter2.ToInt32(left) | ValueConverter2.ToInt32(right));
            case "^": return (double)(ValueConverter2.ToInt32(left) ^ ValueConverter2.ToInt32(right));
            case "<<": return (double)(ValueConverter2.ToInt32(left) << (int)(ValueConverter2.ToUInt32(right) & 0x1F));
            case ">>": return (double)(ValueConverter2.ToInt32(left) >> (int)(ValueConverter2.ToUInt32(right) & 0x1F));
            case ">>>": return (double)(ValueConverter2.ToUInt32(left) >> (int)(ValueConverter2.ToUInt32(right) & 0x1F));
            case "in":
                if (!right.IsObject()) throw new ValidationFailedException(GetTypeError());
                return right.AsObject().HasProperty(ValueConverter2.ToText(left));
            default:
                throw new ValidationFailedException(GetSyntaxError(), "Unsupported operator " + op);
        }
    }

    private object EvaluateUnary(UnaryNode node)
    {
        if (node.Operator == UnaryOperatorKind.TypeOf)
        {
            object operand = Evaluate(node.Operand);
            PortfolioManager.CachedItemRequest reference = operand as PortfolioManager.CachedItemRequest;
            if (reference != null && reference.IsUnresolvable())
            {
                return (FormulaValue)"undefined";
            }

            return TypeName(Resolve(operand));
        }

        if (node.Operator == UnaryOperatorKind.Delete)
        {
            PortfolioManager.CachedItemRequest reference = Evaluate(node.Operand) as PortfolioManager.CachedItemRequest;
            if (reference == null || reference.IsUnresolvable())
            {
                return (FormulaValue)true;
            }

            SettingsStoreBase store = reference.GetItem().As<SettingsStoreBase>();
            if (store != null)
            {
                return (FormulaValue)store.RemoveKey(reference.GetName());
            }

            return (FormulaValue)ValueConverter2.ToScriptObject(this, reference.GetItem()).Delete(reference.GetName(), reference.IsStrict());
        }

        FormulaValue value = Resolve(Evaluate(node.Operand));
        switch (node.Operator)
        {
            case UnaryOperatorKind.Plus:
                return value.IsDecimal() ? value : (FormulaValue)ValueConverter2.ToNumber(value);
            case UnaryOperatorKind.Minus:
                if (value.IsDecimal()) return (FormulaValue)(-value.GetDecimal());
                return (FormulaValue)(-ValueConverter2.ToNumber(value));
            case UnaryOperatorKind.BitwiseNot:
                return (FormulaValue)(double)~ValueConverter2.ToInt32(value);
            case UnaryOperatorKind.Not:
                return (FormulaValue)!ValueConverter2.IsTruthy(value);
            case UnaryOperatorKind.Void:
                return FormulaValue.Undefined;
            default:
                throw new ValidationFailedException(GetSyntaxError(), "Unsupported unary operator");
        }
    }

    private static FormulaValue TypeName(FormulaValue value)
    {
        switch (value.GetKind())
        {
            case DataKind.Undefined: return "undefined";
            case DataKind.Null: return "object";
            case DataKind.Boolean: return "boolean";
            case DataKind.String: return "string";
            case DataKind.Number:
            case DataKind.Decimal: return "number";
            default: return value.Is<IExpressionEvaluator>() ? "function" : "object";
        }
    }

    private object EvaluateUpdate(UpdateNode node)
    {
        PortfolioManager.CachedItemRequest target = Evaluate(node.Operand) as PortfolioManager.CachedItemRequest;
        if (target == null)
        {
            throw new ValidationFailedException(GetReferenceError(), "Invalid left-hand side in update");
        }

        FormulaValue old = Resolve(target);
        FormulaValue oldNumber;
        FormulaValue updated;
        if (old.IsDecimal())
        {
            oldNumber = old;
            updated = old.GetDecimal() + (node.Increment ? 1m : -1m);
        }
        else
        {
            double number = ValueConverter2.ToNumber(old);
            oldNumber = number;
            updated = number + (node.Increment ? 1d : -1d);
        }

        Assign(target, updated);
        return node.Prefix ? updated : oldNumber;
    }

    /// <summary>A function object for a function node, closing over the given scope.</summary>
    internal ScriptObject CreateFunction(IPositionSource function, ProviderChain scope)
    {
        RemoteCallInvoker created = new RemoteCallInvoker(this, function, scope, Scopes().IsStrict() || function.IsEnabled);
        created.SetPrototype(functionSet.GetPrototypeObject());
        created.SetExtensible(true);
        return created;
    }

    /// <summary>Enters the scope a function body runs in.</summary>
    internal void PushScope(ProviderChain scope, ProviderChain variables, FormulaValue thisValue, string name)
    {
        contexts.Push(new ScopeContext(scope, variables, thisValue, contexts.Peek().IsStrict()));
    }

    /// <summary>Leaves the scope entered last.</summary>
    internal void PopScope()
    {
        contexts.Pop();
    }

    /// <summary>
    /// Binds the declarations of a program or function body in the current variable scope: the
    /// arguments to the parameters, the declared functions, then each declared variable still
    /// unbound (as undefined).
    /// </summary>
    internal void PrepareInvocation(DeclarationKind kind, IList<ChartSeriesNode> functions, IList<ItemGroup2> variables, ArgumentFunction function, FormulaValue[] arguments)
    {
        SettingsStoreBase store = Scopes().Variables().GetItem();
        bool strict = Scopes().IsStrict();

        if (kind == DeclarationKind.Function && function != null && function.Aliases() != null)
        {
            string[] names = function.Aliases();
            for (int i = 0; i < names.Length; i++)
            {
                if (!store.ContainsKey(names[i]))
                {
                    store.CreateBinding(names[i], false);
                }

                store.SetObject(names[i], ArrayExtensions.GetAt(arguments, i), strict);
            }
        }

        if (functions != null)
        {
            foreach (ChartSeriesNode declaration in functions)
            {
                string name = declaration.Document.label;
                if (!store.ContainsKey(name))
                {
                    store.CreateBinding(name, kind == DeclarationKind.Eval);
                }

                store.SetObject(name, CreateFunction(declaration, Scopes().Current()), strict);
            }
        }

        if (variables != null)
        {
            foreach (ItemGroup2 declaration in variables)
            {
                foreach (NodeLink declarator in declaration.Groups)
                {
                    string name = declarator.Key.label;
                    if (!store.ContainsKey(name))
                    {
                        store.CreateBinding(name, kind == DeclarationKind.Eval);
                        store.SetObject(name, FormulaValue.Undefined, strict);
                    }
                }
            }
        }
    }
}

/// <summary>What code the declarations being bound belong to.</summary>
internal enum DeclarationKind
{
    Global,
    Function,
    Eval
}

/// <summary>A formula ran past the statement or recursion limit of its engine.</summary>
public sealed class FormulaLimitException : Exception
{
    public FormulaLimitException(string message)
        : base(message)
    {
    }
}

/// <summary>Converts .NET values to the types of CLR members.</summary>
internal interface IFormatConverter
{
    object ConvertValue(object value, Type type, IFormatProvider formatProvider);

    bool TryConvert(object value, Type type, IFormatProvider formatProvider, out object converted);
}

/// <summary>Converts formula values' .NET values to the types of CLR members.</summary>
internal sealed class FormulaTypeConverter : IFormatConverter
{
    public object Convert(object value, Type type, IFormatProvider formatProvider)
    {
        if (value == null) return null;
        if (type.IsInstanceOfType(value)) return value;
        Type target = Nullable.GetUnderlyingType(type) ?? type;
        if (target.IsEnum)
        {
            if (value is string) return Enum.Parse(target, (string)value);
            return Enum.ToObject(target, System.Convert.ChangeType(value, Enum.GetUnderlyingType(target), formatProvider));
        }

        return System.Convert.ChangeType(value, target, formatProvider);
    }

    public object ConvertValue(object value, Type type, IFormatProvider formatProvider) => Convert(value, type, formatProvider);

    public bool TryConvert(object value, Type type, IFormatProvider formatProvider, out object converted)
    {
        try
        {
            converted = Convert(value, type, formatProvider);
            return true;
        }
        catch (Exception exception) when (exception is InvalidCastException || exception is FormatException || exception is OverflowException || exception is ArgumentException)
        {
            converted = null;
            return false;
        }
    }
}

/// <summary>The engine's object constructor: the prototype of plain objects, and making them.</summary>
internal sealed class ScriptScope : ArgumentFunction, IExpressionFactory
{
    private readonly FormulaEngine engine;
    private readonly ScriptObject prototype;

    public ScriptScope(FormulaEngine engine)
        : base(engine, null, null, false)
    {
        this.engine = engine;
        prototype = new ScriptObject(engine);
        prototype.SetExtensible(true);
    }

    public override FormulaValue Invoke(FormulaValue thisObject, FormulaValue[] arguments) => Construct(arguments);

    public ScriptObject Resolve(FormulaValue[] arguments) => Construct(arguments);

    public ScriptObject GetPrototypeObject() => prototype;

    public ScriptObject CreateObject()
    {
        ScriptObject created = new ScriptObject(engine);
        created.SetPrototype(prototype);
        created.SetExtensible(true);
        return created;
    }

    public ScriptObject Construct(FormulaValue[] arguments)
    {
        FormulaValue value = ArrayExtensions.GetAt(arguments, 0);
        if (value.IsObject()) return value.AsObject();
        if (value.IsUndefined() || value.IsNull()) return CreateObject();
        return ValueConverter2.ToScriptObject(engine, value);
    }
}

/// <summary>The engine's function constructor: the prototype of functions and the type-error thrower.</summary>
internal sealed class FunctionSet
{
    private readonly FormulaEngine engine;
    private readonly ScriptObject prototype;
    private UnsupportedFunction thrower;

    public FunctionSet(FormulaEngine engine)
    {
        this.engine = engine;
        prototype = new ScriptObject(engine);
        prototype.SetExtensible(true);
    }

    public ScriptObject GetPrototypeObject() => prototype;

    /// <summary>The number format decimal text is written with: invariant.</summary>
    public System.Globalization.NumberFormatInfo GetNumberFormat() => System.Globalization.CultureInfo.InvariantCulture.NumberFormat;

    /// <summary>The function that throws a type error whenever it is called.</summary>
    public UnsupportedFunction GetTypeErrorThrower()
    {
        if (thrower == null)
        {
            thrower = new UnsupportedFunction(engine);
        }

        return thrower;
    }
}

/// <summary>Makes error objects of one kind; the engine throws them inside ValidationFailedException.</summary>
internal sealed partial class ErrorFunction : ArgumentFunction, IExpressionFactory
{
    private readonly string kind;

    public ErrorFunction(FormulaEngine engine, string kind)
        : base(engine, null, null, false)
    {
        this.kind = kind;
    }

    public string GetKind() => kind;

    public override FormulaValue Invoke(FormulaValue thisObject, FormulaValue[] arguments) => Resolve(arguments);

    public ScriptObject Resolve(FormulaValue[] arguments)
    {
        FormulaValue message = ArrayExtensions.GetAt(arguments, 0);
        return new ErrorObject(GetEngine(), message.IsUndefined() ? null : ValueConverter2.ToText(message), kind);
    }
}

/// <summary>An error raised while a formula ran: its kind and message.</summary>
internal sealed class ErrorObject : ScriptObject
{
    private readonly string message;
    private readonly string kind;

    public ErrorObject(FormulaEngine engine, string message, string kind = "Error")
        : base(engine)
    {
        this.message = message;
        this.kind = kind;
        SetExtensible(true);
    }

    public string GetMessage() => message;
    public string GetErrorKind() => kind;

    public override FormulaValue GetDefaultValue(ConversionHint hint) => message == null ? kind : kind + ": " + message;

    public override string ToString() => message == null ? kind : kind + ": " + message;
}

/// <summary>The engine's arrays: making them and adding items.</summary>
internal sealed class ArraySet
{
    private readonly FormulaEngine engine;
    private readonly ScriptObject prototype;

    public ArraySet(FormulaEngine engine)
    {
        this.engine = engine;
        prototype = new ScriptObject(engine);
        prototype.SetExtensible(true);
    }

    public FormulaValue CreateArray(FormulaValue[] items)
    {
        FunctionBuilder array = new FunctionBuilder(engine);
        array.SetPrototype(prototype);
        FormulaValue value = array;
        Push(value, items);
        return value;
    }

    public ArraySet GetArrayOperations() => this;

    public ScriptObject Resolve(FormulaValue[] items) => CreateArray(items).AsObject();

    public void Push(FormulaValue array, FormulaValue[] items)
    {
        foreach (FormulaValue item in items)
        {
            array.As<FunctionBuilder>().Add(item);
        }
    }
}

/// <summary>An ordered list of values whose members are their indexes.</summary>
internal sealed class FunctionBuilder : ScriptObject
{
    private readonly List<FormulaValue> items = new List<FormulaValue>();

    public FunctionBuilder(FormulaEngine engine)
        : base(engine)
    {
        SetExtensible(true);
    }

    public IList<FormulaValue> GetItems() => items;

    public void Add(FormulaValue item)
    {
        DefineProperty(items.Count.ToString(CultureInfo.InvariantCulture), item, true, true, true);
        items.Add(item);
    }

    public override void SetValue(string name, FormulaValue value, bool strict)
    {
        base.SetValue(name, value, strict);
        uint index;
        if (uint.TryParse(name, NumberStyles.None, CultureInfo.InvariantCulture, out index) && index < items.Count)
        {
            items[(int)index] = value;
        }
    }
}
