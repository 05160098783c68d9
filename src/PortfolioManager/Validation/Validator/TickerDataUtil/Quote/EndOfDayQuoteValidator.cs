/*
 * Checks an end-of-day quote's prices for consistency and adds a single generic quote error if any
 * check fails.
 */
using PortfolioManager.Resources;
using FluentValidation;
using PortfolioManager.TickerDataUtil.Quote;

namespace PortfolioManager.Validation.Validator.TickerDataUtil.Quote
{
    public sealed class EndOfDayQuoteValidator
    : ValidatorBase
    {
        public EndOfDayQuoteValidator(IOpenInterestQuote endOfDayQuote)
        {
            // Low 10 with High 12 passes; Low 12 with High 10 fails.
            var noPricesLessThanLow =
                endOfDayQuote.Low <= endOfDayQuote.High;

            // Bounds are inclusive: with Low 10 and High 12, Open 10 passes and Open 9 fails.
            var openAndCloseIsBetweenLowAndHigh =
                endOfDayQuote.Open >= endOfDayQuote.Low &&
                endOfDayQuote.Open <= endOfDayQuote.High &&
                endOfDayQuote.Close >= endOfDayQuote.Low &&
                endOfDayQuote.Close <= endOfDayQuote.High;

            // Zero passes; only a negative High or Low fails.
            var highAndLowIsGreaterThanZero =
                endOfDayQuote.High >= 0 &&
                endOfDayQuote.Low >= 0;

            if (!noPricesLessThanLow ||
                !openAndCloseIsBetweenLowAndHigh ||
                !highAndLowIsGreaterThanZero)
            {
                this.AddError(DevExpressUI.QuoteValidationError, DevExpressUI.QuoteNotValid);
            }
        }
    }
}
