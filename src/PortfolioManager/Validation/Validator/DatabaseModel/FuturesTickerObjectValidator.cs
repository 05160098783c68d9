/*
 * Builds an error description for a futures ticker and passes it, together with the ticker and the
 * persistence flag, to TickerBaseObjectValidator parameterised with FuturesTickerValidator.
 */
using PortfolioManager.DatabaseModel;
using System.Collections.Concurrent;

namespace PortfolioManager.Validation.Validator.DatabaseModel
{
    public sealed class FuturesTickerObjectValidator : TickerBaseObjectValidator<FuturesTickerObject, FuturesTickerValidator>
    {
        public FuturesTickerObjectValidator(FuturesTickerObject futuresTickerObject, bool isPersistent)
            : base(GetDescription(futuresTickerObject), futuresTickerObject, isPersistent)
        {
        }

        // Methods

        private static string GetDescription(FuturesTickerObject ticker)
        {
            // GetDescription must be static because it runs inside the base constructor call,
            // before the instance exists. A blank Symbol gives "Futures ticker", while "CLZ4"
            // gives "Ticker CLZ4".
            if (!string.IsNullOrWhiteSpace(ticker.Symbol))
            {
                return string.Format("Ticker {0}", ticker.Symbol);
            }
            return "Futures ticker";
        }
    }
}
