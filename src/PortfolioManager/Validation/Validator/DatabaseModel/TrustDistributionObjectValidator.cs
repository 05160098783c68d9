/*
 * Validates a trust distribution. The second constructor also checks that the quantities assigned
 * to incomes do not exceed the distribution's quantity.
 */
using System.Collections.Generic;
using System.Linq;
using PortfolioManager.DatabaseModel;
using PortfolioManager.UI.Window.Income.Common;

namespace PortfolioManager.Validation.Validator.DatabaseModel
{
    public sealed partial class TrustDistributionObjectValidator : ValidatorBase
    {
        /// <summary>
        /// Checks the rules of the distribution itself (TrustDistributionValidator).
        /// </summary>
        public TrustDistributionObjectValidator(TrustDistributionObject trustDistributionObject)
        {
            // Passes the literal "OtherIncome" where the other validators pass a resolved string.
            ValidateAndCollect<TrustDistributionObject, TrustDistributionValidator>(Constants.TrustDistributionType, trustDistributionObject, new[] { "OtherIncome" });
        }

        /// <summary>
        /// Chains to the first constructor, so the distribution's own rules run first. Example:
        /// assigned quantities 40 and 70 sum to 110, which is above a quantity of 100, so an error
        /// is added. A sum equal to the quantity passes, and an empty list sums to 0.
        /// </summary>
        public TrustDistributionObjectValidator(TrustDistributionObject trustDistributionObject, IEnumerable<AssignedIncomeQuantityModel> assignedIncomes) : this(trustDistributionObject)
        {
            if (assignedIncomes.Sum(a=> a.Quantity) > trustDistributionObject.Quantity)
                AddError(Constants.TrustDistributionObjectValidatorMessage, Constants.TrustDistributionObjectValidatorMessage1);
        }
    }
}
