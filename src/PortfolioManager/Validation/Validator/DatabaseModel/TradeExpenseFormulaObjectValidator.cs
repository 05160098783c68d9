/*
 * Validates a trade expense formula and checks its name against the supplied collection of
 * formulas, not a database query. Uniqueness therefore holds only within what the caller passes
 * in.
 */
using System.Collections.Generic;
using System.Linq;
using PortfolioManager.DatabaseModel;

namespace PortfolioManager.Validation.Validator.DatabaseModel
{
    public sealed class TradeExpenseFormulaObjectValidator : ValidatorBase
    {
        public TradeExpenseFormulaObjectValidator(IEnumerable<TradeExpenseFormulaObject> tradeAccounts, TradeExpenseFormulaObject tradeAccountObject)
        {
            var type = string.IsNullOrWhiteSpace(tradeAccountObject.Name) ? Constants.TradeExpenseFormulaNewType : string.Format(Constants.TradeExpenseFormulaType, tradeAccountObject.Name);

            if (ValidateAndCollect<TradeExpenseFormulaObject, TradeExpenseFormulaValidator>(type, tradeAccountObject, new[] { StringResolver.GetString(-997508982) }))
                if(tradeAccounts.Any(a => a.Name == tradeAccountObject.Name && a != tradeAccountObject))
                    AddError(type, Constants.TradeExpenseFormulaNameIsNotUnique);
        }
    }
}
