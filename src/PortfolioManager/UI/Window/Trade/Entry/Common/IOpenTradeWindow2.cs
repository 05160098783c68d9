using PortfolioManager.DatabaseModel;
using System.ComponentModel;

namespace PortfolioManager.UI.Window.Trade.Entry.Common
{
    /// <summary>
    /// Open trade window of a margin trade (forex, futures, share margin).
    /// </summary>
    public interface IOpenTradeWindow2 : IOpenTradeWindow, ITradeWindow, INotifyPropertyChanged
    {
        OpenMarginTradeBaseObject OpenMarginTradeBaseObject { get; }
    }
}
