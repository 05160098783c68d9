/*
 * Defines FluentValidation rules for a trade expense. Every rule sits in the "General" rule set,
 * so none of them runs unless a caller asks for that rule set.
 */
using FluentValidation;
using PortfolioManager.DatabaseModel;
using PortfolioManager.ImportTransaction.Core.TradeModel.Final;

public sealed class TradeExpenseValidator3 : AbstractValidator<TradeExpense>
{
    public TradeExpenseValidator3()
    {
        this.RuleSet("General", () =>
        {
            // The name must be non-null and 1 to 32 characters long, so an empty string fails.
            this.RuleFor(p => p.Name)
                    .NotNull()
                    .Length(1, 32)
                    .WithName("Expense Name");

            // Date, account and currency are checked only when the expense flags that value as
            // different. Otherwise the value is not validated at all.
            this.RuleFor(e => e.TransactionDateTime)
                .InclusiveBetween(DateBounds.MinDate, DateBounds.MaxDate)
                .When(e => e.IsTransactionDateTimeDifferent)
                .WithName("Transaction Datetime");

            this.RuleFor(e => e.AccountObject)
                .NotNull()
                .When(e => e.IsAccountDifferent)
                .WithName("Account");

            this.RuleFor(e => e.CurrencyObject)
                .NotNull()
                .When(e => e.IsCurrencyDifferent)
                .WithName("Currency");

            // Zero fails; the amount must be strictly positive, so 0.01 passes.
            this.RuleFor(e => e.Amount)
                .GreaterThan(0.00M)
                .WithName("Amount");
        });
    }
}
