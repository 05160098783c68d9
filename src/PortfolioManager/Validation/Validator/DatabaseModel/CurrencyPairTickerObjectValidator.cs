using PortfolioManager.DatabaseModel;
using PortfolioManager.Resources;

namespace PortfolioManager.Validation.Validator.DatabaseModel
{
    ///<summary>
    ///     Validating input data before allowing a <see cref="CurrencyPairTickerObject" /> to be saved
    ///</summary>
    public sealed class CurrencyPairTickerObjectValidator : TickerBaseObjectValidator<CurrencyPairTickerObject, CurrencyPairTickerValidator>
    {
        public CurrencyPairTickerObjectValidator(CurrencyPairTickerObject currencyPairTickerObject, bool isPersistent)
            : base(GetSymbolMessage(currencyPairTickerObject), currencyPairTickerObject, isPersistent)
        {
        }

        #region Static




        ///<summary>
        ///     Building a message for if <see cref="CurrencyPairTickerObject.Symbol" /> was the problem
        ///</summary>
        ///<param name="object"></param>
        ///<returns></returns>
        private static string GetSymbolMessage(CurrencyPairTickerObject @object)
        {
            // A blank symbol yields a "required" message; any other value is reported back in an
            // "invalid symbol" message.
            if (string.IsNullOrWhiteSpace(@object.Symbol))
            {
                return Tokens.TICKER_SYMBOL_IS_REQUIRED;
            }

            return string.Format(Tokens.TICKER_0_HAS_AN_INVALID_SYMBOL, @object.Symbol);
        }
        #endregion
    }
}
