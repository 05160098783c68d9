/*
 * Builds the summary collection of trust distributions that fall in the state's DataRange and
 * hands it to InvestmentSummaryBase together with the base currency.
 */
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util.Binding;
using System.Collections.Generic;
using System.Linq;

namespace PortfolioManager.BusinessModel
{
    public class TrustDistributionsList : InvestmentSummaryBase<TrustDistribution>
    {
        public TrustDistributionsList(IBusinessModelState businessModelState, CurrencyObject baseCurrencyObject)
            : base(businessModelState, baseCurrencyObject, GetTrustDistributions(businessModelState))
        {
        }

        private static IEnumerable<TrustDistribution> GetTrustDistributions(IBusinessModelState businessModelState)
        {
            // The query is deferred, and each record is mapped through BusinessModelCache so a
            // record that already has a business model reuses it.
            return from trust in businessModelState.Session.GetTrustDistributionListFactory().GetFilteredIncomes(false, businessModelState.DataRange)
                   select businessModelState.BusinessModelCache.GetOrCreateTrustDistribution(businessModelState, trust);
        }
    }
}
