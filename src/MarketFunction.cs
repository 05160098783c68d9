/*
 * Declares a one-parameter formula function that turns a market key into a Market model. Name,
 * Description and ParameterNames return its metadata as resolved strings, and
 * CreateEvaluateDelegate binds a business model state into a Func so callers pass only the key.
 * Evaluate checks both arguments and the key's validity, loads the MarketObject through the
 * state's session, and passes it to the business model cache's GetOrCreateMarket.
 */
using System;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Formula.Core;

public sealed class MarketFunction : IFunction
{
    public static string Name
    {
        get
        {
            return StringResolver.GetString(-997498016);
        }
    }

    public static string Description
    {
        get
        {
            return StringResolver.GetString(-997498028);
        }
    }

    public static string[] ParameterNames
    {
        get
        {
            return new string[]
            {
                StringResolver.GetString(-997498065)
            };
        }
    }

    public static Delegate CreateEvaluateDelegate(IBusinessModelState businessModelState)
    {
        // The lambda captures businessModelState, so every call through the delegate uses this
        // state; a null state is only reported when the delegate is invoked, not here.
        Func<ModelKey<MarketObject>, Market> result = new Func<ModelKey<MarketObject>, Market>(market => MarketFunction.Evaluate(businessModelState, market));
        return result;
    }

    public static Market Evaluate(IBusinessModelState businessModelState, ModelKey<MarketObject> market)
    {
        if (businessModelState == null)
        {
            throw new ArgumentNullException(StringResolver.GetString(-997498094), StringResolver.GetString(-997499363));
        }
        if (market == null)
        {
            throw new ArgumentNullException(StringResolver.GetString(-997498097), StringResolver.GetString(-997497864));
        }
        if (!market.IsValid)
        {
            throw new Exception(StringResolver.GetString(-997497882));
        }
        MarketObject marketObject;
        // A valid key that the session cannot resolve falls through to an exception whose message
        // ends with the key's Oid.
        if (businessModelState.Session.TryGetObject<MarketObject>(market, out marketObject))
        {
            return businessModelState.BusinessModelCache.GetOrCreateMarket(businessModelState, marketObject);
        }
        throw new Exception(StringResolver.GetString(-997497915) + market.Oid);
    }
}
