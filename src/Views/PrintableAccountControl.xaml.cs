using PortfolioManager.BusinessModel;
using System.Windows;

namespace Views
{
    public sealed partial class PrintableAccountControl : NotifyingUserControl
    {
        public PrintableAccountControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Printing mode defaults to false; TextEditStyle and Account default to null until set or
        /// bound.
        /// </summary>
        public static readonly DependencyProperty IsPrintingModeProperty = DependencyProperty.Register("IsPrintingMode", typeof(bool), typeof(PrintableAccountControl), new PropertyMetadata(false));
        public static readonly DependencyProperty TextEditStyleProperty = DependencyProperty.Register("TextEditStyle", typeof(Style), typeof(PrintableAccountControl));
        public static readonly DependencyProperty AccountProperty = DependencyProperty.Register("Account", typeof(Account), typeof(PrintableAccountControl));

        public bool IsPrintingMode
        {
            get
            {
                return (bool)this.GetValue(IsPrintingModeProperty);
            }

            set
            {
                this.SetValue(IsPrintingModeProperty, value);
            }
        }

        public Style TextEditStyle
        {
            get
            {
                return (Style)this.GetValue(TextEditStyleProperty);
            }

            set
            {
                this.SetValue(TextEditStyleProperty, value);
            }
        }

        public Account Account
        {
            get
            {
                return (Account)this.GetValue(AccountProperty);
            }

            set
            {
                this.SetValue(AccountProperty, value);
            }
        }
    }
}
