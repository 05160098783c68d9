/*
 * Rejects a tick quote whose last, bid, ask or volume is negative, adding one generic quote error;
 * zero values pass.
 */
using PortfolioManager.Resources;
using FluentValidation;
using PortfolioManager.TickerDataUtil.Quote;

namespace PortfolioManager.Validation.Validator.TickerDataUtil.Quote
{
    public sealed class TickQuoteValidator
    : ValidatorBase
    {
        public TickQuoteValidator(IQuote tickQuote)
        {
            if (!(
                tickQuote.Last >= 0 &&
                tickQuote.Bid >= 0 &&
                tickQuote.Ask >= 0 &&
                tickQuote.Volume >= 0))
            {
                base.AddError(DevExpressUI.QuoteValidationError, DevExpressUI.QuoteNotValid);
            }
        }
    }
}
