/*
 * Under the Default rule set, requires a string test value that is not null and is 1 to 256
 * characters long.
 */
using FluentValidation;
using PortfolioManager.DatabaseModel.Formula;

public sealed class StringTestingValidator : TestingValueValidator<StringTestingValueObject>
{
	public StringTestingValidator()
	{
		this.RuleSet("Default", delegate
		{
			// An empty string passes NotNull but fails the length rule.
			RuleFor(x => x.Value).NotNull().Length(1, 256).WithName("Value");
		});
	}
}
