using FluentValidation;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.Formula;

public sealed class TickerSavedValueValidator : AbstractValidator<TickerSavedValueObject>
{
	public TickerSavedValueValidator()
	{
		// The rule only runs when this named rule set is requested.
		RuleSet(StringResolver.GetString(-997508982), delegate
		{
			// Value must be set; the message uses the resolved display name.
			FluentValidation.DefaultValidatorOptions.WithName<TickerSavedValueObject, TickerBaseObject>(FluentValidation.DefaultValidatorExtensions.NotNull<TickerSavedValueObject, TickerBaseObject>(base.RuleFor<TickerBaseObject>((TickerSavedValueObject theObject) => theObject.Value)), StringResolver.GetString(-997520395));
		});
	}
}
