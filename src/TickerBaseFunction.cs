/*
 * Provides the TICKER formula function, which takes a ticker key and returns the matching
 * TickerBase model. CreateEvaluateDelegate captures a business model state and returns a delegate
 * that forwards each key to Evaluate. Evaluate checks its inputs, looks the record up in the
 * session and returns the cached or newly created ticker model.
 */
using System;
using PortfolioManager;
using PortfolioManager.BusinessModel;
using PortfolioManager.Formula.Core;
using PortfolioManager.DatabaseModel;

public sealed class TickerBaseFunction : IFunction
{
	#region Properties
	public static String Name
	{
		get { return ("TICKER"); }
	}

	public static String Description
	{
		get { return ("Returns the specified ticker\r\nTICKER(ticker id)"); }
	}

	public static String[] ParameterNames
	{
		get { return (new String[] { "ticker id" }); }
	}
	#endregion

	#region Methods
	public static Delegate CreateEvaluateDelegate(IBusinessModelState businessModelState)
	{
		return (new Func<ModelKey<TickerBaseObject>, TickerBase>((objectPointer) =>
			{
				return (TickerBaseFunction.Evaluate(businessModelState, objectPointer));
			}));
	}

	public static TickerBase Evaluate(IBusinessModelState businessModelState, ModelKey<TickerBaseObject> objectPointer)
	{
		if (businessModelState == null)
			throw (new ArgumentNullException(Strings.BusinessModelState, string.Format(System.Globalization.CultureInfo.InvariantCulture, Strings.ParameterIsNull, Strings.BusinessModelState)));
		if (objectPointer == null)
			throw (new ArgumentNullException("ticker", string.Format(System.Globalization.CultureInfo.InvariantCulture, Strings.ParameterIsNull, Strings.TickerID)));
		// The checks run in order: missing state, missing key, then invalid key. Each one throws
		// before the session is queried.
		if (objectPointer.IsValid == false)
			throw (new Exception("TickerID is invalid."));

		TickerBaseObject item;

		// A key with no record in the session throws, with the key's Oid in the message, rather
		// than returning null.
		if (businessModelState.Session.TryGetObject<TickerBaseObject>(objectPointer, out item))
		{
			TickerBase tickerBase = businessModelState.BusinessModelCache.GetOrCreateTicker(businessModelState, item);

			return (tickerBase);
		}
		else
			throw (new Exception(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Ticker {0} could not be found!", objectPointer.Oid)));
	}
	#endregion
}
