/*
 * Exposes two WPF dependency properties so XAML can bind a list of
 * MarketTradingHoursTemplateObject items and the one currently selected.
 */
using PortfolioManager.DatabaseModel;
using System.Collections.Generic;
using System.Windows;

namespace Views
{
    public sealed partial class TradingHoursSelector : NotifyingUserControl
    {
        public TradingHoursSelector()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered without metadata, so the list property defaults to null and binds one-way
        /// unless a binding says otherwise.
        /// </summary>
        public static readonly DependencyProperty MarketTradingHoursTemplateObjectsProperty = DependencyProperty.Register(
            nameof(MarketTradingHoursTemplateObjects),
            typeof(IEnumerable<MarketTradingHoursTemplateObject>),
            typeof(TradingHoursSelector)
            );
        /// <summary>
        /// BindsTwoWayByDefault means a binding written without a Mode also pushes the control's
        /// selection back into the bound source.
        /// </summary>
        public static readonly DependencyProperty SelectedMarketTradingHoursTemplateObjectProperty = DependencyProperty.Register(
            nameof(SelectedMarketTradingHoursTemplateObject),
            typeof(MarketTradingHoursTemplateObject),
            typeof(TradingHoursSelector),
            new FrameworkPropertyMetadata()
            {
                BindsTwoWayByDefault = true
            }
            );

        /// <summary>
        /// The wrappers only forward to GetValue and SetValue; XAML and bindings set the value
        /// through the dependency property directly, so logic added here would be skipped for them.
        /// </summary>
        public IEnumerable<MarketTradingHoursTemplateObject> MarketTradingHoursTemplateObjects
        {
            get
            {
                return (IEnumerable<MarketTradingHoursTemplateObject>)GetValue(MarketTradingHoursTemplateObjectsProperty);
            }
            set
            {
                SetValue(MarketTradingHoursTemplateObjectsProperty, value);
            }
        }

        public MarketTradingHoursTemplateObject SelectedMarketTradingHoursTemplateObject
        {
            get
            {
                return (MarketTradingHoursTemplateObject)GetValue(SelectedMarketTradingHoursTemplateObjectProperty);
            }
            set
            {
                SetValue(SelectedMarketTradingHoursTemplateObjectProperty, value);
            }
        }
    }
}
