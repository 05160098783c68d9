/*
 * Formula function that turns the key of a stored trade group union into its business-model
 * object. CreateEvaluateDelegate binds the model state, so the formula engine calls Evaluate with
 * only the key. Evaluate throws on a null state, a null key or an invalid key. It then loads the
 * object from the session and returns the union from the business-model cache. If the session does
 * not hold the key, it throws with the Oid appended to the message.
 */
using System;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;

public sealed class TradeGroupUnionFunction : PortfolioManager.Formula.Core.IFunction
{
	public static string Name
	{
		get { return StringResolver.GetString(-997498622); }
	}

	public static string Description
	{
		get { return StringResolver.GetString(-997498399); }
	}

	public static string[] ParameterNames
	{
		get { return new string[] { StringResolver.GetString(-997498445) }; }
	}

	public static Delegate CreateEvaluateDelegate(IBusinessModelState state)
	{
		return new Func<ModelKey<TradeGroupUnionObject>, TradeGroupUnion>(key => Evaluate(state, key));
	}

	public static TradeGroupUnion Evaluate(IBusinessModelState state, ModelKey<TradeGroupUnionObject> key)
	{
		if (state == null)
		{
			throw new ArgumentNullException(StringResolver.GetString(-997498477), StringResolver.GetString(-997499363));
		}
		if (key == null)
		{
			throw new ArgumentNullException(StringResolver.GetString(-997498484), StringResolver.GetString(-997497223));
		}
		if (!key.IsValid)
		{
			throw new Exception(StringResolver.GetString(-997497250));
		}
		TradeGroupUnionObject unionObject;
		if (state.Session.TryGetObject<TradeGroupUnionObject>(key, out unionObject))
		{
			return state.BusinessModelCache.GetOrCreateTradeGroupUnion(state, unionObject);
		}
		throw new Exception(StringResolver.GetString(-997497292) + key.Oid);
	}
}
