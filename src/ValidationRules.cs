/*
 * Defines FluentValidation rules for closing trades and for CSV column mappings, all grouped under
 * one rule set whose name comes from the same resolved string; these rules only run when that rule
 * set is requested.
 */
using System.Linq;
using FluentValidation;
using PortfolioManager.DatabaseModel.ImportTransaction;
using PortfolioManager.ImportTransaction.Core.TradeModel.Final;

public abstract class TradeBaseValidator<T> : AbstractValidator<T>
    where T : CloseTradeBase {
    protected TradeBaseValidator() {
        RuleSet(StringResolver.GetString(-997508982), () => {
            // Skipped when there are no close quantities; otherwise quantities 3 and 4 require a
            // Quantity of at least 7.
            RuleFor(x => x.Quantity)
            .GreaterThanOrEqualTo(x => x.CloseTradeQuantities.Sum(m => m.Quantity))
            .When(x => x.CloseTradeQuantities.Count > 0)
            .WithName("TradeBase.CloseTradeQuantity.Sum<=Quantity");

            // The close must fall strictly after the latest linked open trade's time.
            RuleFor(x => x.TransactionDateTime)
            .GreaterThan(x => x.CloseTradeQuantities.Select(c => c.OpenTradeBase.TransactionDateTime).Max())
            .When(x => x.CloseTradeQuantities.Count > 0)
            .WithName("CloseTradeQuantity.OpenTrade.TransactionDateTime<=CloseTrade.TransactionDateTime");
        });
    }
}

public sealed class CsvDataColumnValidator : AbstractValidator<CsvDataColumnObject> {
    public CsvDataColumnValidator() {
        RuleSet(StringResolver.GetString(-997508982), () => {
            // Index and name are alternatives, and UseColumnName decides which one is checked.
            RuleFor(x => x.ColumnIndex).GreaterThanOrEqualTo(0).When(x => !x.UseColumnName).WithName("CsvDataColumnObject.ColumnIndex");
            RuleFor(x => x.ColumnName).NotNull().Length(1, 64).When(x => x.UseColumnName).WithName("CsvDataColumnObject.ColumnName");

            RuleFor(x => x.ParameterValue).Length(0, 50).WithName("CsvDataColumnObject.ParameterValue");
            RuleFor(x => x.PreprocessingCode).NotNull().Length(1, 65536).When(x => x.PreprocessValues).WithName("CsvDataColumnObject.PreprocessingCode");
        });
    }
}
