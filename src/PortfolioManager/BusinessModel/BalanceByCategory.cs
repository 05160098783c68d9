using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PortfolioManager.BusinessModel
{
    /// <summary>
    /// The balance of each transaction category of an account, one labelled amount a category.
    /// </summary>
    public sealed class BalanceByCategory : ReadOnlyCollection<LabeledAmount>
    {
        public BalanceByCategory(IEnumerable<LabeledAmount> amounts)
            : base(amounts.ToList())
        {
        }
    }
}
