/*
 * User control that holds one TradeExpense in a dependency property so its XAML can bind to the
 * expense.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate;

namespace Views
{
    public partial class TradeExpenseControl : NotifyingUserControl, ITradeExpenseView, INotifyPropertyChanged
    {
        public TradeExpenseControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// No metadata is given, so the value starts as null, binds one-way by default, and has no
        /// change callback.
        /// </summary>
        public static readonly DependencyProperty TradeExpenseProperty = DependencyProperty.Register(
            "TradeExpense", typeof (TradeExpense), typeof (TradeExpenseControl));

        public TradeExpense TradeExpense
        {
            get { return (TradeExpense) GetValue(TradeExpenseProperty); }
            set { SetValue(TradeExpenseProperty, value); }
        }
    }
}
