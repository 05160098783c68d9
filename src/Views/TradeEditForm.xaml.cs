/*
 * Exposes two dependency properties, a UI element and a trade, as binding targets for the form's
 * markup, with no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using PortfolioManager.BusinessModel;

namespace Views
{
    /// <summary>
    /// Interaction logic for TradeEditForm.xaml
    /// </summary>
    public sealed partial class TradeEditForm : NotifyingUserControl
    {
        /// <summary>
        /// Both properties are registered without metadata, so they default to null and bind one
        /// way unless a binding asks for more.
        /// </summary>
        public static readonly DependencyProperty MasterViewContentProperty = DependencyProperty.Register("MasterViewContent", typeof(System.Windows.UIElement), typeof(TradeEditForm));
        public static readonly DependencyProperty TradeProperty = DependencyProperty.Register("Trade", typeof(TradeBase), typeof(TradeEditForm));

        public TradeEditForm()
        {
            InitializeComponent();
        }

        public System.Windows.UIElement MasterViewContent
        {
            get { return (System.Windows.UIElement)GetValue(MasterViewContentProperty); }
            set { SetValue(MasterViewContentProperty, value); }
        }
        public TradeBase Trade
        {
            get { return (TradeBase)GetValue(TradeProperty); }
            set { SetValue(TradeProperty, value); }
        }
    }
}
