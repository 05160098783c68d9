/*
 * Exposes the trading hours template being edited and a settable selected time zone, with change
 * notifications for bindings.
 */
using PortfolioManager.DatabaseModel;
using System;
using System.ComponentModel;

namespace PortfolioManager.UI.Window.MarketTradingHoursTemplate.Common
{
    public interface IMarketTradingHoursTemplateWindow : INotifyPropertyChanged
    {
        MarketTradingHoursTemplateObject MarketTradingHoursTemplateObject { get; }

        TimeZoneInfo SelectedTimeZoneInfo { get; set; }
    }
}
