/*
 * Shared ticker validation that runs the validator type given as ValidatorT, which needs a
 * parameterless constructor. For a ticker being persisted, it rejects a symbol that another ticker
 * already uses on the same market, found by market ID and symbol.
 */
using System.Linq;
using PortfolioManager.DatabaseModel;

namespace PortfolioManager.Validation.Validator.DatabaseModel
{
    public class TickerBaseObjectValidator<ObjectT, ValidatorT> : ValidatorBase 
        where ObjectT : TickerBaseObject
        where ValidatorT : TickerValidator<ObjectT>, new()
    {
        public TickerBaseObjectValidator(string type, ObjectT tickerObject, bool isPersistent)
        {
            if (ValidateAndCollect<ObjectT, ValidatorT>(type, tickerObject, new[] { StringResolver.GetString(-997508982) }) && isPersistent)
                if(TickerRepository.QueryMarketTickers<TickerBaseObject>(tickerObject.UnitOfWork, true, tickerObject.MarketObject.TypeSafeMarketObjectID, tickerObject.Symbol).Any(a => a != tickerObject))
                    AddError(type, Constants.TickerSymbolIsNotUnique);
        }
    }
}
