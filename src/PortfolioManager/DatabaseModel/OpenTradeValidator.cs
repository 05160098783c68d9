/*
 * Checks open trades on insert or update: a brokerage formula must be set, and when close trades
 * are linked, the open quantity must cover their total and the open time must precede the earliest
 * close. Derived validators get these rules through this constructor.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using PortfolioManager.ImportTransaction.Core.TradeModel.Final;
using FluentValidation;
using PortfolioManager.Resources;

namespace PortfolioManager.DatabaseModel {
    public abstract class OpenTradeValidator<T> : AbstractValidator<T> where T : OpenTradeBase {
        protected OpenTradeValidator() {
            RuleSet(DefaultRuleSets.InsertUpdateRuleSet, () => {
                // Brokerage object must not be empty
                RuleFor(x => x.BrokerageFormulaObject).NotNull().WithName(BusinessObjectResources.BrokerageFormulaObject);
                // Closes of 40 and 60 need a quantity of at least 100, and exactly 100 passes.
                RuleFor(x => x.Quantity).GreaterThanOrEqualTo(x => x.CloseTradeQuantities.Sum(y => y.Quantity)).When(x => x.CloseTradeQuantities.Count > 0).WithName(BusinessObjectResources.Quantity);
                // This must be strictly earlier, so a close at the same instant fails. The Count
                // guard keeps Min from running on an empty sequence, which would throw.
                RuleFor(x => x.TransactionDateTime).LessThan(x => x.CloseTradeQuantities.Select(y => y.CloseTradeBase.TransactionDateTime).Min()).When(x => x.CloseTradeQuantities.Count > 0).WithName(BusinessObjectResources.TransactionDateTimeProperty);
            });
        }
    }
}
