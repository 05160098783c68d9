/*
 * WPF control for editing a TradeExpense, with account and currency lookup lists. It has the same
 * setup as the other trade detail views. The constructor creates the entry and currency state,
 * links property notifications through TradeViewCurrencyBinder.BindTradeExpenseDetail, and only
 * then loads the markup.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using PortfolioManager.DatabaseModel;
using PortfolioManager.ImportTransaction.Core.TradeModel.Final;
using PortfolioManager.UI.Window.ImportTransaction.Common;
using PortfolioManager.Util.PropertyChangedLinker;

namespace Views
{
    public sealed partial class TradeExpenseDetailView : NotifyingUserControl, IFinalTradeExpenseDetailViewControl
    {
        private readonly PropertyChangedLinks _propertyChangedLinks;

        public TradeExpenseDetailView()
        {
            // Both get-only state objects are created before the binder call and
            // InitializeComponent, so neither step sees them unset.
            UserInterfaceState = new TradeEntryState();
            CurrencyState = new TradeCurrencyViewModel();

            _propertyChangedLinks = new PropertyChangedLinks(new Action<string>(RaisePropertyChanged));
            // The links raise change notifications through this control's RaisePropertyChanged.
            TradeViewCurrencyBinder.BindTradeExpenseDetail(_propertyChangedLinks, this);
            InitializeComponent();
        }
        /// <summary>
        /// Replacing the TradeExpense object triggers the base control's
        /// OnDependencyPropertyChanged callback.
        /// </summary>
        public static readonly DependencyProperty TradeExpenseProperty = DependencyProperty.Register(nameof(TradeExpense), typeof(TradeExpense), typeof(TradeExpenseDetailView), new FrameworkPropertyMetadata(OnDependencyPropertyChanged));
        public static readonly DependencyProperty AccountObjectsProperty = AccountSelector.AccountObjectsProperty.AddOwner(typeof(TradeExpenseDetailView));
        /// <summary>
        /// This shares CurrencySelector's property identifier, so the currency list uses the same
        /// dependency property as that selector.
        /// </summary>
        public static readonly DependencyProperty CurrencyObjectsProperty = CurrencySelector.CurrencyObjectsProperty.AddOwner(typeof(TradeExpenseDetailView));

        public TradeExpense TradeExpense
        {
            get { return (TradeExpense)GetValue(TradeExpenseProperty); }
            set { SetValue(TradeExpenseProperty, value); }
        }

        public IEnumerable<AccountObject> AccountObjects
        {
            get { return (IEnumerable<AccountObject>)GetValue(AccountObjectsProperty); }
            set { SetValue(AccountObjectsProperty, value); }
        }
        public IEnumerable<CurrencyObject> CurrencyObjects { get => (IEnumerable<CurrencyObject>)GetValue(CurrencyObjectsProperty); set => SetValue(CurrencyObjectsProperty, value); }


        public TradeCurrencyViewModel CurrencyState { get; }
        public TradeEntryState UserInterfaceState { get; }
    }
}
