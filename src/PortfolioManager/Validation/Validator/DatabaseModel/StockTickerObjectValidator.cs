/*
 * Binds the generic ticker validator to stock tickers, supplying a label built from the symbol.
 */
using PortfolioManager.DatabaseModel;

namespace PortfolioManager.Validation.Validator.DatabaseModel
{
    public sealed class StockTickerObjectValidator : TickerBaseObjectValidator<StockTickerObject, StockTickerValidator>
    {
        public StockTickerObjectValidator(StockTickerObject stockTickerObject, bool isPersistent)
            : base(GetType(stockTickerObject), stockTickerObject, isPersistent)
        {
        }

        /// <summary>
        /// Static because it runs in the constructor initializer, before the instance exists. A
        /// blank symbol yields the "new" label.
        /// </summary>
        private static string GetType(StockTickerObject stockTickerObject) =>
            string.IsNullOrWhiteSpace(stockTickerObject.Symbol) ? Constants.UiTickerTypeNew : string.Format(Constants.UiTickerType, stockTickerObject.Symbol);
    }
}
