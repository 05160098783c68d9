using GalaSoft.MvvmLight.Threading;
using PortfolioManager.BusinessModel.ConstantsTablesDefinitions;
using PortfolioManager.BusinessModel.ObservableCollection;
using PortfolioManager.BusinessModel.ReportBalance.Trade;
using PortfolioManager.BusinessModel.Security;
using PortfolioManager.BusinessModel.Transactions;
using PortfolioManager.BusinessModel.UserTrade;
using PortfolioManager.BusinessModel.UserTrade.OpenTrade;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util.TradeExport;
using TrackingSystem;

namespace PortfolioManager.BusinessModel
{
    public partial class TradesList : BusinessModelCollection<TradeBase>
    {
    }
}
