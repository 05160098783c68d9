using FluentValidation;
using PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate;

/// <summary>
/// Rules of an expense read from an import row, used by the intermediate TradeExpenseValidator.
/// </summary>
public sealed class TradeExpenseValidator2 : AbstractValidator<TradeExpense>
{
    public TradeExpenseValidator2()
    {
        // Like the final expense, the amount must be positive.
        RuleSet(StringResolver.GetString(-997508982), () =>
            RuleFor(e => e.Amount).GreaterThan(0.00M).WithName("Amount"));
    }
}
