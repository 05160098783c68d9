/*
 * Runs a parsed formula file as a function call. InvokeCore parses the file named by the first
 * argument, pushes the engine scopes the call needs, executes the models and returns the result
 * value. Scopes are popped in reverse order on every exit. Failures from execution and parsing
 * surface as ValidationFailedException.
 */
using System;
using ExecutionResult = EvaluationResult2;
using ExecutionStatus = ResultKind;
using InvocationMode = DeclarationKind;

internal sealed class InvocationProxy : ArgumentFunction {
    public InvocationProxy(FormulaEngine engine, string[] aliases, ProviderChain category, bool isAggregate)
        : base(engine, aliases, category, isAggregate) {
        // Gives this function the same prototype as functions made by the engine's function
        // constructor.
        SetPrototype(GetEngine().GetFunctionConstructor().GetPrototypeObject());
        // Defines one constant property with value 1, passing false for all three trailing flags.
        DefineConstant(StringResolver.GetString(-997473114), 1, false, false, false);
    }

    public override FormulaValue Invoke(FormulaValue thisValue, FormulaValue[] arguments) {
        // A direct call is never nested, so it always pushes and pops the root scope itself.
        FormulaValue result = InvokeCore(thisValue, arguments, false);
        return result;
    }

    /// <summary>
    /// isNested skips pushing and popping the root scope, so a call made from inside a running
    /// script reuses the caller's root scope.
    /// </summary>
    public FormulaValue InvokeCore(FormulaValue thisValue, FormulaValue[] arguments, bool isNested) {
        // An undefined file name is not an error: the undefined value itself is returned without
        // parsing.
        if (!ArrayExtensions.GetAt(arguments, 0).IsDefined())
            return ArrayExtensions.GetAt(arguments, 0);

        string fileName = ArrayExtensions.GetAt(arguments, 0).AsString();
        SessionFlags flags = new SessionFlags();
        // An optional second argument becomes the label on the parse flags; if it is absent, the
        // flags stay at their defaults.
        if (ArrayExtensions.GetAt(arguments, 1).IsDefined())
            flags.SetLabel(ArrayExtensions.GetAt(arguments, 1).AsString());

        try {
            // The parser is told whether a thread-bound scope is already active before the new one
            // below is opened.
            FormulaParser parser = new FormulaParser(ThreadBoundScope.IsActive());
            LinkedModelSet models = parser.Parse(fileName, flags);
            using (new ThreadBoundScope(models.IsEnabled, false))
            using (new ScopeGuard(true, false)) {
                ProviderChain providers = null;
                try {
                    // The root scope is pushed with the global object as its scope object, unless
                    // the caller's root scope is being reused.
                    if (!isNested)
                        GetEngine().PushScope(GetEngine().RootScope, GetEngine().RootScope, (FormulaValue)(ScriptObject)GetEngine().GetGlobalObject(), StringResolver.GetString(-997473178));
                    // If thread-bound mode is active, a provider chain rooted at the current root
                    // scope is pushed on top of the root scope.
                    if (ThreadBoundScope.IsActive()) {
                        providers = ProviderChain.CreateRoot(GetEngine(), GetEngine().Scopes().GetRoot());
                        GetEngine().PushScope(providers, providers, GetEngine().Scopes().GetScopeObject(), StringResolver.GetString(-997473178));
                    }
                    GetEngine().PrepareInvocation(InvocationMode.Function, models.GetItems(), models.GetSecondaryItems(), this, arguments);
                    ExecutionResult result = GetEngine().Execute(models);
                    // A Failed result carries its value and optional location into the exception.
                    if (result.GetStatus() == ExecutionStatus.Failed)
                        throw new ValidationFailedException(result.GetValue(), result.GetOptionalLocation());
                    if (result.GetStatus() == ExecutionStatus.Faulted) {
                        // A Faulted result rethrows its captured exception. The next line runs
                        // only if that call returns.
                        result.GetDispatchInfo().Throw();
                        throw new InvalidOperationException(StringResolver.GetString(-997469523));
                    }
                    return result.GetValue();
                }
                finally {
                    // The provider scope was pushed last, so it is popped first, then the root
                    // scope. This keeps the stack balanced even when execution throws.
                    if (providers != null)
                        GetEngine().PopScope();
                    if (!isNested)
                        GetEngine().PopScope();
                }
            }
        }
        catch (ParseException ex) {
            // Only parse errors are converted here. ValidationFailedException thrown during
            // execution passes through unchanged.
            throw new ValidationFailedException(GetEngine().CreateError(), ex.Message);
        }
    }
}
