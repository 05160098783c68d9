/*
 * Builds an investment summary over the dividends in the current data range, each resolved through
 * the business model cache.
 */
using System.Collections.Generic;
using PortfolioManager.DatabaseModel;
using System.Linq;

namespace PortfolioManager.BusinessModel
{
    public class DividendsList : InvestmentSummaryBase<Dividend>
    {
        public DividendsList(IBusinessModelState businessModelState, CurrencyObject baseCurrencyObject)
            : base(businessModelState, baseCurrencyObject, obtainDividends(businessModelState))
        {
        }

        /// <summary>
        /// Static because it runs while the base constructor arguments are evaluated. Select is
        /// lazy, so the cache lookups happen only when the sequence is enumerated.
        /// </summary>
        private static IEnumerable<Dividend> obtainDividends(IBusinessModelState businessModelState) {
            return businessModelState.Session.GetDividendQueryFactory().GetFilteredIncomes(false, businessModelState.DataRange).Select(dividend => businessModelState.BusinessModelCache.GetOrCreateDividend(businessModelState, dividend));
        }
    }
}
