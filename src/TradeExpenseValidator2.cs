using FluentValidation;

// Rules of the intermediate import TradeExpenseValidator, apart from DatabaseObjectRules so that
// the import trade model builds without the database objects.

public sealed class TradeExpenseValidator2 : AbstractValidator<PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.TradeExpense>
{
    public TradeExpenseValidator2()
    {
        // An intermediate expense holds only its type and amount; the amount must be positive.
        RuleSet(StringResolver.GetString(-997508982), () =>
        {
            RuleFor(e => e.Amount).GreaterThan(0.00M).WithName("Amount");
        });
    }
}
