using FluentValidation;
using PortfolioManager.DatabaseModel;

/// <summary>
/// Validates a dividend; every rule sits in the "Dividend" rule set, so validating without naming
/// that set checks none of them.
/// </summary>
public sealed class DividendObjectValidator2 : AbstractValidator<DividendObject>
{
	public DividendObjectValidator2()
	{
		this.RuleSet("Dividend", this.DividendRuleSet);
	}

	private void DividendRuleSet()
	{
		base.RuleFor(d => d.StockTickerObject).NotNull().WithName("StockTickerObject");
		base.RuleFor(d => d.ExIncomeDate).InclusiveBetween(DateBounds.MinDate, DateBounds.MaxDate).WithName("ExIncomeDate");
		base.RuleFor(d => d.IncomePaymentDate).InclusiveBetween(DateBounds.MinDate, DateBounds.MaxDate).WithName("IncomePaymentDate");
		// Payment may fall on the ex-date itself but never before it.
		base.RuleFor(d => d.IncomePaymentDate).GreaterThanOrEqualTo(d => d.ExIncomeDate).WithMessage("'{PropertyName}' must be greater than or equal to 'ExIncomeDate'");
		base.RuleFor(d => d.Quantity).GreaterThan(decimal.Zero).WithName("Quantity");
		base.RuleFor(d => d.RatePerUnit).GreaterThan(decimal.Zero).WithName("RatePerUnit");
		// Percentages run 0 to 100 inclusive, so 100 means fully franked rather than a fraction of
		// one.
		base.RuleFor(d => d.PercentFranked).InclusiveBetween(decimal.Zero, new decimal(100)).WithName("PercentFranked");
		base.RuleFor(d => d.CompanyTaxPercentRate).InclusiveBetween(decimal.Zero, new decimal(100)).WithName("CompanyTaxPercentRate");
		// Zero withholding tax is allowed, unlike quantity and rate, which must be strictly
		// positive.
		base.RuleFor(d => d.WithHoldingTax).GreaterThanOrEqualTo(decimal.Zero).WithName("WithHoldingTax");
	}
}
