/*
 * Builds callable script functions at run time from argument strings and spreads an argument list
 * into a call on a target evaluator. Invoke passes its arguments to Resolve. Resolve turns them
 * into parameter names and body text, parses them, wraps the result in a function-expression node
 * and returns a RemoteCallInvoker. That invoker is bound to a provider chain rooted at the
 * engine's global scope. Create must be used to get a working instance, because it sets the
 * library that GetBinding and the prototype depend on.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class FormulaFunction2 : ArgumentFunction, IExpressionFactory
{
	private FunctionLibrary m_library;
	private ArgumentFunction m_evaluator;

	public FormulaFunction2(FormulaEngine engine)
		: base(engine, null, null, false)
	{
	}

	public static FormulaFunction2 Create(FormulaEngine engine)
	{
		FormulaFunction2 function = new FormulaFunction2(engine);
		function.SetExtensible(true);
		function.SetLibrary(FunctionLibrary.Create(engine));
		function.SetPrototype(function.GetBinding());
		// Both property names come from the string resolver, and each is defined with three false
		// flags; the second holds the value 1.
		function.DefineProperty(StringResolver.GetString(-997472913), (FormulaValue)(ScriptObject)function.GetBinding(), false, false, false);
		function.DefineProperty(StringResolver.GetString(-997473114), 1, false, false, false);
		return function;
	}

	public void OnInitialized()
	{
	}

	public FunctionLibrary GetBinding()
	{
		return m_library;
	}

	public FunctionLibrary FunctionPrototype() => GetBinding();

	/// <summary>
	/// This returns the same lazily created UnsupportedFunction instance on every call.
	/// </summary>
	public ArgumentFunction ThrowTypeErrorFunction() => GetEvaluator();

	private void SetLibrary(FunctionLibrary library)
	{
		m_library = library;
	}

	public override FormulaValue Invoke(FormulaValue thisValue, FormulaValue[] args)
	{
		// thisValue is ignored, so the result depends only on the arguments.
		return Resolve(args);
	}

	private string[] SplitNames(string text)
	{
		// Empty entries are dropped, so text such as "a,,b" gives two names, and empty parameter
		// text gives none.
		string[] parts = text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		string[] names = new string[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			names[i] = TextNormalizer.Normalize(parts[i]);
		}
		return names;
	}

	public ScriptObject Resolve(FormulaValue[] args)
	{
		// The argument count decides the split: zero arguments leave both texts empty, and one
		// argument is body text only. With more, every argument but the last is parameter text and
		// the last is the body; for ("a", "b", "a+b") the parameters are "a" and "b" joined with
		// the resolved separator, and the body is "a+b".
		int count = args.Length;
		string parameters = string.Empty;
		string bodyText = string.Empty;
		if (count == 1)
		{
			bodyText = ValueConverter2.ConvertToString(ArrayExtensions.GetAt(args, 0));
		}
		else if (count > 1)
		{
			parameters = ValueConverter2.ConvertToString(ArrayExtensions.GetAt(args, 0));
			for (int i = 1; i < count - 1; i++)
			{
				FormulaValue argument = ArrayExtensions.GetAt(args, i);
				parameters = parameters + StringResolver.GetString(-997471546) + ValueConverter2.ConvertToString(argument);
			}
			bodyText = ValueConverter2.ConvertToString(ArrayExtensions.GetAt(args, count - 1));
		}

		// Names come from the joined text split on commas, not from the individual arguments.
		string[] names = SplitNames(parameters);
		FormulaParser parser = new FormulaParser();
		LinkedModelSet query;
		try
		{
			string source = string.Format(StringResolver.GetString(-997469548), parameters, bodyText);
			query = parser.Parse(source);
		}
		catch (ParseException)
		{
			// A parse failure reaches callers as the engine's syntax error rather than as
			// ParseException.
			throw new ValidationFailedException(GetEngine().GetSyntaxError());
		}

		FormulaEngine engine = GetEngine();
		ChartSeriesNode node = new ChartSeriesNode();
		node.Context = FormulaNodeKind.FunctionExpression;
		GroupNode body = new GroupNode();
		body.Context = FormulaNodeKind.BlockStatement;
		// The parsed body is wrapped in a block statement so the node is shaped like an ordinary
		// function expression.
		body.Children = new Expression2[] { query.GetBody() };
		node.SetTarget(body);
		node.SetChildren(names.Select(name => new LabelledItem { Context = FormulaNodeKind.Identifier, label = name }).ToArray());
		node.SetItems(query.GetItems());
		node.SetSecondaryItems(query.GetSecondaryItems());

		// The provider chain is rooted at the global scope's providers, so the new function
		// resolves names there and not in any caller's scope.
		RemoteCallInvoker invoker = new RemoteCallInvoker(engine, node, ProviderChain.CreateRoot(GetEngine(), GetEngine().GetGlobalScope().GetProviders()), query.IsEnabled);
		invoker.SetExtensible(true);
		return invoker;
	}

	public ArgumentFunction CreateCall(ChartSeriesNode node)
	{
		// Same construction as the end of Resolve, but for a node that is already built and using
		// the node's own enabled flag.
		RemoteCallInvoker invoker = new RemoteCallInvoker(GetEngine(), node, ProviderChain.CreateRoot(GetEngine(), GetEngine().GetGlobalScope().GetProviders()), node.IsEnabled);
		invoker.SetExtensible(true);
		return invoker;
	}

	public ArgumentFunction GetEvaluator()
	{
		if (m_evaluator != null)
		{
			return m_evaluator;
		}
		m_evaluator = new UnsupportedFunction(GetEngine());
		return m_evaluator;
	}

	public object Dispatch(FormulaValue thisValue, FormulaValue[] args)
	{
		// Exactly two arguments are required: the call target and an argument list.
		if (args.Length != 2)
		{
			throw new ArgumentException(StringResolver.GetString(-997469326));
		}

		IExpressionEvaluator evaluator = thisValue.As<IExpressionEvaluator>(OnInvalidTarget);
		FormulaValue target = ArrayExtensions.GetAt(args, 0);
		FormulaValue argumentsValue = ArrayExtensions.GetAt(args, 1);
		// A null or undefined argument list means calling with no arguments.
		if (argumentsValue == Defaults3.Null || argumentsValue == Defaults2.Undefined)
		{
			return evaluator.Invoke(target, ArrayExtensions.Empty);
		}

		ScriptObject argumentList = argumentsValue.As<ScriptObject>(OnInvalidArguments);
		// The count is read from the member named by the same resolved string that Create defines,
		// and members 0 to count-1 are copied in order; a count of 3 copies members 0, 1 and 2.
		uint length = ValueConverter2.ConvertToUInt32(argumentList.GetMember(StringResolver.GetString(-997473114)));
		List<FormulaValue> arguments = new List<FormulaValue>();
		for (uint i = 0u; i < length; i++)
		{
			arguments.Add(argumentList.GetMember(i));
		}
		return evaluator.Invoke(target, arguments.ToArray());
	}

	private void OnInvalidTarget(FormulaValue value)
	{
		throw new ValidationFailedException(GetEngine().GetTypeError());
	}

	private void OnInvalidArguments(FormulaValue value)
	{
		throw new ValidationFailedException(GetEngine().GetTypeError());
	}
}
