/*
 * Validates every trade expense of a transaction, labelling each one by its name.
 */
using System.Collections.Generic;
using PortfolioManager.DatabaseModel;

namespace PortfolioManager.Validation.Validator.DatabaseModel
{
    public sealed class TradeExpenseObjectsValidator : ValidatorBase
    {
        public TradeExpenseObjectsValidator(ITradeObject transaction)
        {
            TradeExpenseObject tmp = null;
            var namesOfTradeExpenseObjects = new HashSet<string>();
            foreach (var tradeExpenseObject in transaction.TradeExpenseObjects)
            {
                tmp = tradeExpenseObject;
                var type = string.IsNullOrWhiteSpace(tmp.Name) ? Constants.TradeExpenseNewType: string.Format(Constants.TradeExpenseType, tmp.Name);
                // The date and name checks run only for expenses that pass basic validation, so a
                // failing expense's name is not recorded.
                if (ValidateAndCollect<TradeExpenseObject, TradeExpenseValidator>(type, tmp, new[] { StringResolver.GetString(-997508982) }))
                {
                    // An expense with its own date may not be earlier than the transaction's date.
                    // An equal date is accepted.
                    if (tmp.IsTransactionDateTimeDifferent && tmp.TransactionDateTime < transaction.TransactionDateTime)
                        AddError(type, Constants.TradeExpenseTransactionDateTimeIsEarlierThanTransactionDateTime);
                    // HashSet.Add returns false for a repeat. With names Fee, Tax, Fee, only the
                    // second Fee is flagged, and blank names are compared like any other name.
                    if(!namesOfTradeExpenseObjects.Add(tmp.Name))
                        AddError(type, Constants.TradeExpenseNameIsNotUnique);
                }
            }
        }
    }
}
