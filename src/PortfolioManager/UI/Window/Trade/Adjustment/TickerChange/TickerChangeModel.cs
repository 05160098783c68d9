/*
 * Holds the inputs of a ticker change adjustment form as bindable properties: an effective time,
 * source and target tickers, an all-users flag, and flags for including closed and open trades.
 * Each setter passes the inherited SetProperty the field by ref, the new value, a lambda naming
 * the property and an anonymous object built from the current value.
 */
using System;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util.Binding;

namespace PortfolioManager.UI.Window.Trade.Adjustment.TickerChange
{
    /// <summary>
    /// With no constructor, a new instance starts with EffectiveDateTime at DateTime.MinValue, both
    /// tickers null and every flag false, so closed and open trades are both excluded until set.
    /// </summary>
    public class TickerChangeModel : SimpleBindableObject
    {
        private DateTime _effectiveDateTime;
        private TickerBaseObject _fromTicker;
        private TickerBaseObject _toTicker;
        private bool _applyToAllUsers;
        private bool _includeClosedTrades;
        private bool _includeOpenTrades;

        public DateTime EffectiveDateTime
        {
            get => _effectiveDateTime;
            set => SetProperty(ref _effectiveDateTime, value, () => GetPropertyName(() => EffectiveDateTime), new { EffectiveDateTime });
        }

        public TickerBaseObject SelectedFromTickerBaseObject
        {
            get => _fromTicker;
            // The name lambda and the anonymous object use the property name, not _fromTicker, so
            // renaming this property means changing it in all three places in the setter.
            set => SetProperty(ref _fromTicker, value, () => GetPropertyName(() => SelectedFromTickerBaseObject), new { SelectedFromTickerBaseObject });
        }

        public TickerBaseObject SelectedToTickerBaseObject
        {
            get => _toTicker;
            set => SetProperty(ref _toTicker, value, () => GetPropertyName(() => SelectedToTickerBaseObject), new { SelectedToTickerBaseObject });
        }

        public bool ApplyToAllUsers
        {
            get => _applyToAllUsers;
            set => SetProperty(ref _applyToAllUsers, value, () => GetPropertyName(() => ApplyToAllUsers), new { ApplyToAllUsers });
        }

        public bool IncludeClosedTrades
        {
            get => _includeClosedTrades;
            set => SetProperty(ref _includeClosedTrades, value, () => GetPropertyName(() => IncludeClosedTrades), new { IncludeClosedTrades });
        }

        public bool IncludeOpenTrades
        {
            get => _includeOpenTrades;
            set => SetProperty(ref _includeOpenTrades, value, () => GetPropertyName(() => IncludeOpenTrades), new { IncludeOpenTrades });
        }
    }
}
