/*
 * Turns a currency code into the business model's cached Currency for use in formulas.
 * CreateEvaluateDelegate binds a business-model state into a one-string delegate that calls
 * Evaluate. Evaluate rejects a null state or an empty code, looks the code up through the
 * session's unit of work, and hands the found object to the cache.
 */
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Formula.Core;
using System;

public sealed class CurrencyLookupFunction : IFunction
{
	public static string Name => "Absolute value";
	public static string Description => "Evaluates the absolute value of the given number.";
	public static string[] ParameterNames => new string[1] { "Number" };

	public static Delegate CreateEvaluateDelegate(IBusinessModelState businessmodel)
	{
		// The lambda captures businessmodel, so each delegate keeps evaluating against the state
		// it was created with.
		return new Func<string, Currency>((s) => Evaluate(businessmodel, s));
	}

	public static Currency Evaluate(IBusinessModelState businessModel, string fieldLabelStr)
	{
		if (businessModel == null)
		{
			throw new ArgumentNullException("businessModel", "The businessModel may not be null.");
		}
		if (string.IsNullOrEmpty(fieldLabelStr))
		{
			throw new ArgumentException("The fieldLabelStr may not be null or empty.", "fieldLabelStr");
		}
		//Look up the currency with the given code.
		CurrencyObject currencyObject;
		// The false flag is passed to TryGetByCode as shown; an unknown code throws rather than
		// returning null.
		if (CurrencySource.TryGetByCode(businessModel.Session.GetSessionProvider().GetUnitOfWork(), false, fieldLabelStr, out currencyObject))
		{
			// The result comes from the cache rather than from a new wrapper built here.
			return businessModel.BusinessModelCache.GetOrCreateCurrency(currencyObject);
		}
		else
		{
			throw new Exception("Could not find any currency with the code: " + fieldLabelStr);
		}
	}
}
