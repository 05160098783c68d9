using FluentValidation;
using PortfolioManager.DatabaseModel.Formula;

public sealed class IntegerParameterValidator : FormulaParameterValidator<IntegerParameterObject>
{
	public IntegerParameterValidator()
	{
		// These rules run only when this rule set is requested.
		RuleSet(StringResolver.GetString(-997508982), () =>
		{
			// Min and max must differ; equal bounds fail both rules, e.g. min 5 and max 5.
			RuleFor(a => a.MinValue)
				.LessThan(a => a.MaxValue).WithName(StringResolver.GetString(-997597958));
			RuleFor(a => a.MaxValue)
				.GreaterThan(a => a.MinValue).WithName(StringResolver.GetString(-997597974));
			// The default may sit on either bound, e.g. min 1, default 1, max 10 passes.
			RuleFor(a => a.DefaultValue)
				.GreaterThanOrEqualTo(a => a.MinValue)
				.LessThanOrEqualTo(a => a.MaxValue).WithName(StringResolver.GetString(-997598101));
		});
	}
}
