/*
 * Validates the trade filter: when a source flag is set, its matching selection must be non-null
 * and is reported under the given label, while unset flags skip their rule.
 */
using FluentValidation;
using PortfolioManager.UI.Window.SelectTradeFilter;

public sealed class
  TradesFilterValidator
  : AbstractValidator<TradesFilterModel>
{
  public TradesFilterValidator()
  {
    RuleSet(SwitchableRules.RuleSetBasicRequirements, () =>
    {
      RuleFor(x => x.SelectedTradeGroupObjectIDs).NotNull().When(x => x.IsTradeGroupSelected)
        .WithName("Tades");
      RuleFor(x => x.SelectedTradeGroupUnionObjectIDs).NotNull().When(x => x.IsTradeGroupUnionSelected)
        .WithName("Social");
      RuleFor(x => x.SelectedWatchListObjectID).NotNull().When(x => x.IsWatchListSelected)
        .WithName("Manual");
    });
  }
}
