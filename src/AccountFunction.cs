/*
 * Exposes a formula function that maps a stored account key to a business-model Account.
 * CreateEvaluateDelegate binds a state into a one-argument delegate that calls Evaluate. Evaluate
 * checks its inputs, finds the object in the state's session and returns the account from the
 * state's cache.
 */
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Formula.Core;

public sealed class AccountFunction : IFunction
{
    public static string Name => PortfolioManager.Strings.IncludeCommandName;

    public static string Description => PortfolioManager.Strings.IncludeCommandDescription;

    public static string[] ParameterNames => new[] { PortfolioManager.Strings.IncludeParameterName };

    /// <summary>
    /// The lambda captures state, so every call of the delegate resolves keys against that same
    /// state.
    /// </summary>
    public static System.Delegate CreateEvaluateDelegate(IBusinessModelState state) =>
        new System.Func<ModelKey<AccountObject>, Account>(c => Evaluate(state, c));

    public static Account Evaluate(IBusinessModelState state, ModelKey<AccountObject> obj)
    {
        if (state == null)
            throw new System.ArgumentNullException(nameof(state), "The state cannot be null when evaluating the function Include!");
        if (obj == null)
            throw new System.ArgumentNullException(nameof(obj), "The account object cannot be null when evaluating the function Include!");
        if (!obj.IsValid)
            throw new System.Exception("The account object is not valid to be evaluated in the function Include!");
        // A valid key with no object in the session falls through to the exception below instead
        // of returning null.
        if (state.Session.TryGetObject(obj, out AccountObject accountObject))
            return state.BusinessModelCache.GetOrCreateAccount(state, accountObject);
        throw new System.Exception($"For the accountObject network call no valid object for the id was found: {obj.Oid}");
    }
}
