/*
 * Validates a final-model trade expense: runs the TradeExpenseValidator3 rules, then rejects an
 * expense whose own transaction time precedes its parent trade's. Every error goes under a heading
 * built from the expense name.
 */
using FluentValidation;
using PortfolioManager.Resources;
using PortfolioManager.Util;

namespace PortfolioManager.Validation.Validator.ImportTransaction.Core.TradeModel.Final
{
    public sealed class TradeExpenseValidator
    : ValidatorBase
    {
        public TradeExpenseValidator(PortfolioManager.ImportTransaction.Core.TradeModel.Final.TradeExpense tradeExpense)
        {
            var errorMessage = string.Format(DevExpressUI.TradeExpenseError, tradeExpense.Name);
            this.ValidateAndCollect<PortfolioManager.ImportTransaction.Core.TradeModel.Final.TradeExpense, TradeExpenseValidator3>(errorMessage, tradeExpense, StringResolver.GetString(-997508982));

            // The ordering check applies only when IsTransactionDateTimeDifferent is set, and it
            // runs even if the rule checks failed.
            if (tradeExpense.IsTransactionDateTimeDifferent)
            {
                // Equal times pass; only a strictly earlier expense time is an error.
                if (tradeExpense.TransactionDateTime < tradeExpense.TradeBase.TransactionDateTime)
                {
                    base.AddError(errorMessage, DevExpressUI.TradeExpenseDateTimeInvalid);
                }
            }
        }
    }
}
