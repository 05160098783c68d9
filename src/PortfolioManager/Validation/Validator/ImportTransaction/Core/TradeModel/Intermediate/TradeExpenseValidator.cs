/*
 * Runs the TradeExpenseValidator2 rules on an intermediate-model trade expense and collects
 * failures in Errors.
 */
using FluentValidation;
using PortfolioManager.Resources;

namespace PortfolioManager.Validation.Validator.ImportTransaction.Core.TradeModel.Intermediate
{
    public sealed class TradeExpenseValidator
    : ValidatorBase
    {
        public TradeExpenseValidator(PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.TradeExpense tradeExpense)
        {
            // The heading names the expense by its type's display text, not by a name as the
            // final-model validator does.
            var errorMessage = string.Format(DevExpressUI.TradeExpenseError, EnumDisplayCache.GetEnumDisplay(tradeExpense.TradeExpenseType).Display);
            this.ValidateAndCollect<PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.TradeExpense, TradeExpenseValidator2>(errorMessage, tradeExpense, StringResolver.GetString(-997508982));
        }
    }
}
