/*
 * Requires both currencies and a positive rate. FluentValidation runs these rules only when the
 * rule set resolved from StringResolver is selected.
 */
using FluentValidation;
using PortfolioManager.ImportTransaction.Core.TradeModel.Final;

public sealed class CurrencyConversionRateValidator : AbstractValidator<CurrencyConversionRate>
{
    public CurrencyConversionRateValidator()
    {
        RuleSet(StringResolver.GetString(-997508982), () =>
        {
            RuleFor(x => x.SourceCurrencyObject).NotNull();
            RuleFor(x => x.ConversionRate).GreaterThan(0);
            RuleFor(x => x.TargetCurrencyObject).NotNull();
        });
    }
}
