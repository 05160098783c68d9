/*
 * Validates a market and, for a market being persisted, adds an error for a duplicate name.
 */
using System.Linq;
using PortfolioManager.DatabaseModel;

namespace PortfolioManager.Validation.Validator.DatabaseModel
{
    public sealed class MarketObjectValidator : ValidatorBase
    {
        public MarketObjectValidator(MarketObject marketObject, bool isPersistent)
        {
            var type = string.IsNullOrWhiteSpace(marketObject.Name) ? Constants.MarketNewType : string.Format(Constants.MarketType, marketObject.Name);

            if (ValidateAndCollect<MarketObject, MarketObjectValidator2>(type, marketObject, new[] { StringResolver.GetString(-997508982) }) && isPersistent)
                if(MarketObjectCache.GetMarketsByName(marketObject.UnitOfWork, true, marketObject.Name).Any(a => a.Name == marketObject.Name && a != marketObject))
                    AddError(type, Constants.MarketNameIsNotUnique);
        }
    }
}
