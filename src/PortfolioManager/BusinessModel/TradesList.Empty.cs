using GalaSoft.MvvmLight.Threading;
using PortfolioManager.DatabaseModel;

namespace PortfolioManager.BusinessModel
{
    public partial class TradesList : BusinessModelCollection<TradeBase>
    {
    }
}
