/*
 * A user control built the same way as AddObject: a TextAlignment that defaults to left and a
 * Market, both dependency properties with CLR accessors so XAML can bind them.
 */
using System.Windows;
using PortfolioManager.BusinessModel;

namespace Views
{
    public partial class MarketLabel : NotifyingUserControl
    {
        /// <summary>
        /// This registers the same name as AddObject's alignment property, and WPF accepts it
        /// because the owner type is different.
        /// </summary>
        public static readonly DependencyProperty TextAlignmentProperty = DependencyProperty.Register(StringResolver.GetString(-997536616), typeof(TextAlignment), typeof(MarketLabel), new PropertyMetadata(TextAlignment.Left));
        public static readonly DependencyProperty MarketProperty = DependencyProperty.Register(StringResolver.GetString(-997518054), typeof(Market), typeof(MarketLabel));

        public MarketLabel()
        {
            InitializeComponent();
        }

        public TextAlignment TextAlignment
        {
            get { return (TextAlignment)GetValue(TextAlignmentProperty); }
            set { SetValue(TextAlignmentProperty, value); }
        }

        public Market Market
        {
            get { return (Market)GetValue(MarketProperty); }
            set { SetValue(MarketProperty, value); }
        }
    }
}
