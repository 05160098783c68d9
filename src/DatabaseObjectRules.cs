using FluentValidation;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.Formula;

// Field rules of the objects whose ValidatorBase checks (CustomGridObjectValidator,
// BrokerageFormulaObjectValidator, FormulaObjectValidator, TradeExpenseFormulaObjectValidator,
// TradeExpenseObjectsValidator; the intermediate import TradeExpenseValidator's rules are in
// TradeExpenseValidator2.cs) name a rules class that had no declaration. Name and description follow the other named objects
// (InstrumentFormulaValidator); the trade expense rules follow the final import trade expense
// (TradeExpenseValidator3).

public sealed class CustomGridObjectRules : AbstractValidator<CustomGridObject>
{
    public CustomGridObjectRules()
    {
        RuleSet(StringResolver.GetString(-997508982), () =>
        {
            RuleFor(o => o.Name).NotNull().Length(1, 64).WithName(StringResolver.GetString(-997511652));
            RuleFor(o => o.Description).Length(0, 2048).WithName(StringResolver.GetString(-997507515));
        });
    }
}

public sealed class BrokerageFormulaObjectRules : AbstractValidator<BrokerageFormulaObject>
{
    public BrokerageFormulaObjectRules()
    {
        RuleSet(StringResolver.GetString(-997508982), () =>
        {
            RuleFor(o => o.Name).NotNull().Length(1, 64).WithName(StringResolver.GetString(-997511652));
            RuleFor(o => o.Description).Length(0, 2048).WithName(StringResolver.GetString(-997507515));
        });
    }
}

public sealed class FormulaObjectRules : AbstractValidator<FormulaObject>
{
    public FormulaObjectRules()
    {
        // The code is checked by FormulaObjectValidator itself, by parsing it.
        RuleSet(StringResolver.GetString(-997508982), () =>
        {
            RuleFor(o => o.Name).NotNull().Length(1, 64).WithName(StringResolver.GetString(-997511652));
            RuleFor(o => o.Description).Length(0, 2048).WithName(StringResolver.GetString(-997507515));
        });
    }
}

public sealed class TradeExpenseFormulaValidator : AbstractValidator<TradeExpenseFormulaObject>
{
    public TradeExpenseFormulaValidator()
    {
        RuleSet(StringResolver.GetString(-997508982), () =>
        {
            RuleFor(o => o.Name).NotNull().Length(1, 64).WithName(StringResolver.GetString(-997511652));
            RuleFor(o => o.Description).Length(0, 2048).WithName(StringResolver.GetString(-997507515));
            RuleFor(o => o.FormulaObject).NotNull().WithName("Formula");
            // The expense's own currency is needed only when it differs from the trade's.
            RuleFor(o => o.CurrencyObject).NotNull().When(o => o.IsCurrencyDifferent).WithName("Currency");
        });
    }
}

public sealed class TradeExpenseValidator : AbstractValidator<TradeExpenseObject>
{
    public TradeExpenseValidator()
    {
        RuleSet(StringResolver.GetString(-997508982), () =>
        {
            RuleFor(e => e.Name).NotNull().Length(1, 32).WithName("Expense Name");
            RuleFor(e => e.TransactionDateTime)
                .InclusiveBetween(DateBounds.MinDate, DateBounds.MaxDate)
                .When(e => e.IsTransactionDateTimeDifferent)
                .WithName("Transaction Datetime");
            RuleFor(e => e.AccountObject).NotNull().When(e => e.IsAccountDifferent).WithName("Account");
            RuleFor(e => e.CurrencyObject).NotNull().When(e => e.IsCurrencyDifferent).WithName("Currency");
            RuleFor(e => e.Amount).GreaterThan(0.00M).WithName("Amount");
        });
    }
}
