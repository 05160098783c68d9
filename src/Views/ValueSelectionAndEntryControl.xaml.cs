/*
 * A user control that exposes a printing-mode flag, a style for its text editing, and a Market
 * value as dependency properties so that XAML can bind or style them. Each CLR property only
 * forwards to GetValue and SetValue.
 */
using System.Windows;
using PortfolioManager.BusinessModel;

namespace Views
{    
    public sealed partial class PrintableTextEditor : NotifyingUserControl
    {
        /// <summary>
        /// IsPrintingMode defaults to false through its metadata, while TextEditStyle and Market
        /// register no metadata and so default to null.
        /// </summary>
        public static readonly DependencyProperty IsPrintingModeProperty = DependencyProperty.Register("IsPrintingMode", typeof(bool), typeof(PrintableTextEditor), new PropertyMetadata(false));
        public static readonly DependencyProperty TextEditStyleProperty = DependencyProperty.Register("TextEditStyle", typeof(Style), typeof(PrintableTextEditor));
        /// <summary>
        /// WPF bindings and styles set the value through the dependency property system and skip
        /// these wrappers, so logic added to a setter would not run for bound values.
        /// </summary>
        public bool IsPrintingMode
        {
            get { return (bool)GetValue(IsPrintingModeProperty); }
            set { SetValue(IsPrintingModeProperty, value); }
        }
        public Style TextEditStyle
        {
            get { return (Style)GetValue(TextEditStyleProperty); }
            set { SetValue(TextEditStyleProperty, value); }
        }

        public static readonly DependencyProperty MarketProperty = DependencyProperty.Register("Market", typeof(Market), typeof(PrintableTextEditor));

        public Market Market
        {
            get { return (Market)GetValue(MarketProperty); }
            set { SetValue(MarketProperty, value); }
        }

        public PrintableTextEditor()
        {
            InitializeComponent();
        }
    }
}
