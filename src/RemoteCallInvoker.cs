/*
 * Calls a scripted function whose parameter names are the labels of its position source's
 * documents, and runs its body in a new scope on each call. Invoke chooses the this value, pushes
 * a scope built on Category(), prepares the arguments, executes the body and maps the outcome to a
 * return value or an exception. Resolve makes a construct-style call: it creates a new extensible
 * object with the function's prototype member, invokes with it as target, and returns the body's
 * object result or else that new object.
 */
using System.Linq;

internal sealed class RemoteCallInvoker : ArgumentFunction, IExpressionFactory
{
    private readonly IPositionSource positionSource;
    private readonly ScriptObject resultObject;

    public RemoteCallInvoker(FormulaEngine engine, IPositionSource source, ProviderChain scope, bool strict)
        : base(engine, source.Documents.Select(parameter => parameter.label).ToArray(), scope, strict)
    {
        positionSource = source;
    }

    public ScriptObject GetResultObject() => resultObject;

    public override FormulaValue Invoke(FormulaValue target, FormulaValue[] arguments)
    {
        FormulaValue thisValue;
        using (new ThreadBoundScope(IsAggregate(), true))
        {
            // While the scope is active the target is kept as given. Otherwise undefined or null
            // becomes the global object, and a primitive is wrapped as an object.
            if (ThreadBoundScope.IsActive())
                thisValue = target;
            else if (target == Defaults2.Undefined || target == Defaults3.Null)
                thisValue = GetEngine().GetGlobalObject();
            else if (!target.IsObject())
                thisValue = ValueConverter2.ToScriptObject(GetEngine(), target);
            else
                thisValue = target;
            ProviderChain chain = ProviderChain.CreateRoot(GetEngine(), Category());
            // The scope is named after the document's label, or after a resolved fallback when
            // there is no document.
            string name = positionSource.Document != null ? positionSource.Document.label : StringResolver.GetString(-997469293);
            // The same new chain is passed for both scope slots.
            GetEngine().PushScope(chain, chain, thisValue, name);
            try
            {
                GetEngine().PrepareInvocation(DeclarationKind.Function, positionSource.GetItems(), positionSource.GetSecondaryItems(), this, arguments);
                EvaluationResult2 outcome = GetEngine().Execute(positionSource.GetBody());
                // Outcome Throw becomes a validation exception, Error rethrows the captured exception, and
                // Return returns a value. Any other outcome falls through to the default kind.
                if (outcome.Kind() == ResultKind.Throw)
                    throw new ValidationFailedException(outcome.GetValue(), outcome.GetOptionalLocation());
                else if (outcome.Kind() == ResultKind.Error)
                    outcome.ErrorInfo().Throw();
                else if (outcome.Kind() == ResultKind.Return)
                    return outcome.GetValue();
            }
            finally
            {
                // Popping in finally keeps the engine's scope stack balanced when the body throws
                // or a captured error is rethrown.
                GetEngine().PopScope();
            }
            return Defaults2.Undefined;
        }
    }

    public ScriptObject Resolve(FormulaValue[] arguments)
    {
        ScriptObject prototype = GetMember(StringResolver.GetString(-997472913)).As<ScriptObject>();
        ScriptObject target = new ScriptObject(GetEngine());
        target.SetExtensible(true);
        // If the prototype member does not give a script object, the prototype of the Object
        // constructor is used.
        target.SetPrototype(prototype ?? GetEngine().GetObjectConstructor().GetPrototypeObject());
        ScriptObject result = Invoke(target, arguments).As<ScriptObject>();
        // When Invoke's result gives no script object, for example a primitive return, the freshly
        // built target is returned.
        return result ?? target;
    }
}
