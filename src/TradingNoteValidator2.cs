/*
 * Validates TradingNote objects under a named rule set. Text must be non-null and at most 65536
 * characters long, so an empty string passes.
 */
using FluentValidation;
using FluentValidation.Validators;
using PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate;

public sealed class TradingNoteValidator2 : AbstractValidator<TradingNote>
{
  public TradingNoteValidator2()
  {
    RuleSet(StringResolver.GetString(-997508982), () =>
      this.RuleFor(x => x.Text)
          .NotNull().Length(0, 65536).WithName(StringResolver.GetString(-997501690)));
  }
}
