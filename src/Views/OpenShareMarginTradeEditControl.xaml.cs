/*
 * Hosts an OpenShareMarginTrade in a WPF dependency property and exposes the same object as
 * TradeBase through ITradeBaseHolder. The property dependency tree ties TradeBase to
 * OpenShareMarginTrade.
 */
using System.ComponentModel;
using System.Windows;
using PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate;

namespace Views
{
    public sealed partial class OpenShareMarginTradeView : NotifyingUserControl, ITradeBaseHolder, INotifyPropertyChanged
    {
        public OpenShareMarginTradeView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Changes to this property are handled by OnDependencyPropertyChanged, which this class
        /// inherits.
        /// </summary>
        public static readonly DependencyProperty OpenShareMarginTradeProperty =
            DependencyProperty.Register("OpenShareMarginTrade",
                typeof(OpenShareMarginTrade), typeof(OpenShareMarginTradeView),
                new FrameworkPropertyMetadata(OnDependencyPropertyChanged));

        public override void InitializePropertyDependencyTree(PropertyDependencyTree<string, string> tree)
        {
            base.InitializePropertyDependencyTree(tree);
            // Runs after the base entries, linking TradeBase to OpenShareMarginTrade because
            // TradeBase only forwards that value.
            AddPropertyDependency<TradeBase, OpenShareMarginTrade>(tree, () => TradeBase, () => OpenShareMarginTrade);
        }

        public OpenShareMarginTrade OpenShareMarginTrade
        {
            get => (OpenShareMarginTrade)GetValue(OpenShareMarginTradeProperty);
            set => SetValue(OpenShareMarginTradeProperty, value);
        }

        /// <summary>
        /// Returns the OpenShareMarginTrade instance unchanged, or null while none is set.
        /// </summary>
        public TradeBase TradeBase => OpenShareMarginTrade;
    }
}
