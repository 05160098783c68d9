/*
 * Trade window for margin trades that exposes both the opening and closing trade objects and
 * raises property-change notifications.
 */
using PortfolioManager.DatabaseModel;
using PortfolioManager.UI.Window.Trade.Entry.Common;
using System.ComponentModel;

public interface IMarginTradeWindow : ICloseTradeWindow, ITradeWindow, INotifyPropertyChanged
{
    CloseMarginTradeBaseObject CloseMarginTradeBaseObject { get; }

    OpenMarginTradeBaseObject OpenMarginTradeBaseObject { get; }
}
