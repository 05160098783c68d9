/*
 * Applies the end-of-day price checks to a realtime quote: Low must not exceed High, Open and
 * Close must lie within Low to High inclusive, and neither High nor Low may be negative. Any
 * failure adds one generic quote error.
 */
using PortfolioManager.Resources;
using FluentValidation;
using PortfolioManager.TickerDataUtil.Quote;

namespace PortfolioManager.Validation.Validator.TickerDataUtil.Quote
{
    public sealed class RealtimeQuoteValidator
    : ValidatorBase
    {
        public RealtimeQuoteValidator(IRealtimeQuote realtimeQuote)
        {
            var noPricesLessThanLow =
                realtimeQuote.Low <= realtimeQuote.High;

            // Example: Low 5, High 8, Close 8 passes; Close 8.5 fails.
            var openAndCloseIsBetweenLowAndHigh =
                realtimeQuote.Open >= realtimeQuote.Low &&
                realtimeQuote.Open <= realtimeQuote.High &&
                realtimeQuote.Close >= realtimeQuote.Low &&
                realtimeQuote.Close <= realtimeQuote.High;

            var highAndLowIsGreaterThanZero =
                realtimeQuote.High >= 0 &&
                realtimeQuote.Low >= 0;

            if (!noPricesLessThanLow ||
                !openAndCloseIsBetweenLowAndHigh ||
                !highAndLowIsGreaterThanZero)
            {
                this.AddError(DevExpressUI.QuoteValidationError, DevExpressUI.QuoteNotValid);
            }
        }
    }
}
