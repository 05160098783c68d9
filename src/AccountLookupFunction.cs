/*
 * Exposes a formula function named "account" that turns an account name into a business-model
 * Account for the session's current user. CreateEvaluateDelegate captures the state in a closure
 * so the formula engine gets a one-argument function. Evaluate checks its inputs, finds the first
 * matching account object in the session's unit of work, and returns the cached business wrapper.
 */
using System;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Formula.Core;

public sealed class AccountLookupFunction : IFunction
{
	public static string Name => "account";
	public static string Description => "Returns the Account with the given name.";
	public static string[] ParameterNames => new string[] { "accountName" };

	public static Delegate CreateEvaluateDelegate(IBusinessModelState businessModelState)
	{
		return new Func<string, Account>(accountName =>
		{
			return Evaluate(businessModelState, accountName);
		});
	}

	public static Account Evaluate(IBusinessModelState businessModelState, string accountName)
	{
		if (businessModelState == null)
		{
			throw new ArgumentNullException(nameof(businessModelState), "Cannot be null.");
		}

		if (string.IsNullOrEmpty(accountName))
		{
			throw new ArgumentException("Cannot be null or empty.", nameof(accountName));
		}

		AccountObject accountObject;

		// Only the first match is taken, so duplicate names resolve to whichever object the lookup
		// returns first.
		if (AccountListModel2.TryGetFirstAccount(businessModelState.Session.GetSessionProvider().GetUnitOfWork(), false, businessModelState.Session.UserObject.TypeSafeUserObjectID, accountName, out accountObject))
		{
			return businessModelState.BusinessModelCache.GetOrCreateAccount(businessModelState, accountObject);
		}
		else
		{
			// A missing name throws instead of returning null.
			throw new Exception("Could not find an Account with the name: " + accountName);
		}
	}
}
