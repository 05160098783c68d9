/*
 * Validates currency-pair tickers by adding checks on top of the base ticker validator.
 */
using FluentValidation;
using PortfolioManager.DatabaseModel;
using System;

public sealed class CurrencyPairTickerValidator : TickerValidator<CurrencyPairTickerObject>
{
  public CurrencyPairTickerValidator()
  {
    // These rules run only when the "Create" rule set is requested.
    this.RuleSet("Create", new Action(this.DefineCreateRules));
  }

  private void DefineCreateRules()
  {
    // Both currencies must be set.
    this.RuleFor(ticker => ticker.BaseCurrencyObject).NotNull().WithName(StringResolver.GetString(-997585549));
    this.RuleFor(ticker => ticker.TermCurrencyObject).NotNull().WithName(StringResolver.GetString(-997597578));
  }
}
