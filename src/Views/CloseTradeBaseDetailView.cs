using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Markup;
using PortfolioManager.ImportTransaction.Core.TradeModel.Final;
using PortfolioManager.UI.Window.ImportTransaction.Common;
using PortfolioManager.Util.PropertyChangedLinker;

namespace Views
{
    public sealed class CloseTradeBaseDetailView : NotifyingUserControl, IFinalTradeBaseDetailViewControl, INotifyPropertyChanged, IComponentConnector
    {
        private readonly PropertyChangedLinks propertyChangedLinks;
        private readonly TradeCurrencyViewModel currencyState;
        private readonly TradeEntryState userInterfaceState;
        private bool _contentLoaded;

        public CloseTradeBaseDetailView()
        {
            currencyState = new TradeCurrencyViewModel();
            userInterfaceState = new TradeEntryState();
            propertyChangedLinks = new PropertyChangedLinks(new Action<string>(RaisePropertyChanged));
            TradeViewCurrencyBinder.BindTradeBaseDetail(propertyChangedLinks, this);
            InitializeComponent();
        }
        
        public static readonly DependencyProperty CloseTradeBaseProperty = DependencyProperty.Register(StringResolver.GetString(-997559468), typeof(CloseTradeBase), typeof(CloseTradeBaseDetailView), new FrameworkPropertyMetadata(new PropertyChangedCallback(OnDependencyPropertyChanged)));

        public override void InitializePropertyDependencyTree(PropertyDependencyTree<string, string> dependencyTree) 
        {
            base.InitializePropertyDependencyTree(dependencyTree);
            AddPropertyDependency(dependencyTree, () => TradeBase, () => CloseTradeBase);
        }

        public CloseTradeBase CloseTradeBase
        {
            get
            {
                return (CloseTradeBase)GetValue(CloseTradeBaseProperty);
            }
            set
            {
                SetValue(CloseTradeBaseProperty, value);
            }
        }

        public TradeBase TradeBase
        {
            get
            {
                return CloseTradeBase;
            }
        }

        public TradeCurrencyViewModel CurrencyState
        {
            get
            {
                return currencyState;
            }
        }

        public TradeEntryState UserInterfaceState
        {
            get
            {
                return userInterfaceState;
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Uri resourceLocater = new Uri(StringResolver.GetString(-997558711), UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        internal Delegate CreateDelegateForHandler(Type delegateType, string handler)
        {
            return Delegate.CreateDelegate(delegateType, this, handler);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            _contentLoaded = true;
        }
    }
}
