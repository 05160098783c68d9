#pragma warning disable 1591

namespace Views
{
    using System;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Windows;
    using PortfolioManager.DatabaseModel;
    using PortfolioManager.ImportTransaction.Core.TradeModel.Final;
    using PortfolioManager.Util.PropertyChangedLinker;

    public sealed class FinalTradeExpenseDetailView : NotifyingUserControl, PortfolioManager.UI.Window.ImportTransaction.Common.IFinalTradeExpenseDetailViewControl, System.ComponentModel.INotifyPropertyChanged, System.Windows.Markup.IComponentConnector
    {
#pragma warning disable 4014
#pragma warning disable 1591
        private readonly PropertyChangedLinks propertyChangedLinks;
        private readonly TradeCurrencyViewModel currencyState;
        private readonly TradeEntryState userInterfaceState;
        private bool contentLoaded;
        
        public FinalTradeExpenseDetailView()
        {
            currencyState = new TradeCurrencyViewModel();
            userInterfaceState = new TradeEntryState();
            propertyChangedLinks = new PropertyChangedLinks(new Action<string>(RaisePropertyChanged));
            TradeViewCurrencyBinder.BindTradeExpenseDetail(propertyChangedLinks, this);
            InitializeComponent();
        }
        
        public static readonly System.Windows.DependencyProperty TradeExpenseProperty =
            System.Windows.DependencyProperty.Register("TradeExpense",
              typeof(TradeExpense),
              typeof(FinalTradeExpenseDetailView),
              new FrameworkPropertyMetadata(new System.Windows.PropertyChangedCallback(
                  NotifyingUserControl.OnDependencyPropertyChanged)));

        public static readonly System.Windows.DependencyProperty AccountObjectsProperty =
            AccountSelector.AccountObjectsProperty.AddOwner(typeof(FinalTradeExpenseDetailView));

        public TradeExpense TradeExpense
        {
            get
            {
                return (TradeExpense)GetValue(TradeExpenseProperty);
            }
            set { SetValue(TradeExpenseProperty, value); }
        }

        public System.Collections.Generic.IEnumerable<AccountObject> AccountObjects
        {
            get
            {
                return (System.Collections.Generic.IEnumerable<AccountObject>)GetValue(AccountObjectsProperty);
            }
            set
            {
                SetValue(AccountObjectsProperty, value);
            }
        }

        public TradeCurrencyViewModel CurrencyState
        {
            get { return currencyState; }
        }
        
        public TradeEntryState UserInterfaceState
        {
            get
            {
                return userInterfaceState;
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (contentLoaded) {
                return;
            }
            contentLoaded = true;
            System.Uri resourceLocater = new System.Uri(StringResolver.GetString(-997560045), System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        internal System.Delegate CreateEventHandler(System.Type delegateType, string handler) {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            contentLoaded = true;
        }
    }
}
