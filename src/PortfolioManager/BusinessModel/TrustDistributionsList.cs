using PortfolioManager.DatabaseModel;
using PortfolioManager.Util.Binding;
using System.Collections.Generic;
using System.Linq;

namespace PortfolioManager.BusinessModel
{
    public class TrustDistributionsList : InvestmentSummaryBase<TrustDistribution>
    {
        /// <summary>
        /// Reads distributions for the state's current date range and takes each through the cache,
        /// so the same record maps to one shared model instance.
        /// </summary>
        private static IEnumerable<TrustDistribution> GetTrustDistributions(IBusinessModelState businessModelState)
        {
            return from trust in businessModelState.Session.GetQueryProvider().GetSelectTrustDistributionEnumerable(false, businessModelState.DataRange)
                   select businessModelState.BusinessModelCache.GetOrCreateTrustDistribution(businessModelState, trust);
        }
    }
}
