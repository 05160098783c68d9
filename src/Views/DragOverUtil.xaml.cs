using System;
using System.Collections.Generic;
using System.Windows;

using PortfolioManager.UI.Window.ImportTransaction.Common;
using PortfolioManager.Util.PropertyChangedLinker;
using INotifyPropertyChanged = System.ComponentModel.INotifyPropertyChanged;

namespace Views {
    /// <summary>
    /// Interaction logic for AccountDisplayView.xaml
    /// </summary>
    public sealed partial class AccountDisplayView : NotifyingUserControl {
        /// <summary>
        /// Alignment defaults to Left when nothing is set or bound.
        /// </summary>
        public static readonly DependencyProperty TextAlignmentProperty = DependencyProperty.Register(StringResolver.GetString(-997536616), typeof(TextAlignment), typeof(AccountDisplayView), new PropertyMetadata(TextAlignment.Left));
        /// <summary>
        /// With no metadata, the account defaults to null until one is bound.
        /// </summary>
        public static readonly DependencyProperty AccountObjectProperty = DependencyProperty.Register(StringResolver.GetString(-997507351), typeof(PortfolioManager.DatabaseModel.AccountObject), typeof(AccountDisplayView));

        public TextAlignment TextAlignment {
            get {
                return (TextAlignment)this.GetValue(TextAlignmentProperty);
            }
            set {
                this.SetValue(TextAlignmentProperty, value);
            }
        }
        public PortfolioManager.DatabaseModel.AccountObject AccountObject {
            get {
                return (PortfolioManager.DatabaseModel.AccountObject)this.GetValue(AccountObjectProperty);
            }
            set {
                this.SetValue(AccountObjectProperty, value);
            }
        }

        public AccountDisplayView() {
            InitializeComponent();
        }
    }
    /// <summary>
    /// Interaction logic for IntermediateTradeDetailView.xaml
    /// </summary>
    public sealed partial class IntermediateTradeDetailView : NotifyingUserControl, ITradeBaseHolder, INotifyPropertyChanged {
        public static readonly DependencyProperty TradeBaseProperty = DependencyProperty.Register(StringResolver.GetString(-997560935), typeof(PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.TradeBase), typeof(IntermediateTradeDetailView));

        public PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.TradeBase TradeBase {
            get {
                return (PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.TradeBase)this.GetValue(TradeBaseProperty);
            }
            set {
                this.SetValue(TradeBaseProperty, value);
            }
        }
        public IntermediateTradeDetailView() {
            InitializeComponent();
        }
    }
    /// <summary>
    /// Interaction logic for MarginSettingsView.xaml
    /// </summary>
    public sealed partial class MarginSettingsView : NotifyingUserControl {
        /// <summary>
        /// This flag has no metadata, so it starts false and binds one-way unless the binding says
        /// otherwise.
        /// </summary>
        public static readonly DependencyProperty IsFixedMarginProperty = DependencyProperty.Register(StringResolver.GetString(-997501962), typeof(bool), typeof(MarginSettingsView));
        /// <summary>
        /// The value binds two-way by default, so edits in this view write back to the bound source
        /// without Mode=TwoWay; it starts at zero.
        /// </summary>
        public static readonly DependencyProperty LeverageOrMarginPerContractProperty = DependencyProperty.Register(StringResolver.GetString(-997501990), typeof(decimal), typeof(MarginSettingsView), new FrameworkPropertyMetadata(decimal.Zero, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public bool IsFixedMargin {
            get {
                return (bool)this.GetValue(IsFixedMarginProperty);
            }
            set {
                this.SetValue(IsFixedMarginProperty, value);
            }
        }
        /// <summary>
        /// The same number is used as leverage or as margin per contract, depending on
        /// IsFixedMargin.
        /// </summary>
        public decimal LeverageOrMarginPerContract {
            get {
                return (decimal)this.GetValue(LeverageOrMarginPerContractProperty);
            }
            set {
                this.SetValue(LeverageOrMarginPerContractProperty, value);
            }
        }

        public MarginSettingsView() {
            InitializeComponent();
        }
    }
    /// <summary>
    /// Interaction logic for StatusMessagesView.xaml
    /// </summary>
    public sealed partial class StatusMessagesView : NotifyingUserControl {
        /// <summary>
        /// The collection defaults to null; with no collection set, no messages are listed.
        /// </summary>
        public static readonly DependencyProperty StatusMessagesProperty = DependencyProperty.Register(StringResolver.GetString(-997535425), typeof(ICollection<OperationOutcome>), typeof(StatusMessagesView));

        public ICollection<OperationOutcome> StatusMessages {
            get {
                return (ICollection<OperationOutcome>)this.GetValue(StatusMessagesProperty);
            }
            set {
                this.SetValue(StatusMessagesProperty, value);
            }
        }
        public StatusMessagesView() {
            InitializeComponent();
        }
        /// <summary>
        /// Event handler for clicking on 'error' hyerlinks
        /// </summary>
        void OnErrorLinkClick(object sender, RoutedEventArgs e) {
            // The sender is the hyperlink, whose DataContext is the OperationOutcome of its list
            // row; a clicked element with any other DataContext makes this cast throw.
            OperationOutcome item = (OperationOutcome)((FrameworkElement)sender).DataContext;
            ErrorReportModel model = new ErrorReportModel(item.Exception);
            // The owner is the window that hosts this view, so the report opens modal over it;
            // GetWindow returns null when the view is not in a window, and the report then has no
            // owner.
            ErrorDialog reportWindow = new ErrorDialog(model, Window.GetWindow(this));
            // The screenshot tab is turned off before ShowDialog, because the presenter's settings
            // must be in place before the modal window is shown and the report here concerns an
            // import failure, not the screen.
            reportWindow.GetPresenter().IsScreenshotTabEnabled = false;
            reportWindow.ShowDialog();
        }
    }
    /// <summary>
    /// Interaction logic for ResourceLoaderView.xaml
    /// </summary>
    public sealed partial class ResourceLoaderView : NotifyingUserControl {
        public ResourceLoaderView() {
            InitializeComponent();
        }
    }
    /// <summary>
    /// Interaction logic for FinalTradeDetailView.xaml
    /// </summary>
    public sealed partial class FinalTradeDetailView : NotifyingUserControl, IFinalTradeBaseDetailViewControl, INotifyPropertyChanged {
        private readonly PropertyChangedLinks propertyChangedLinks;
        /// <summary>
        /// OnDependencyPropertyChanged runs on every CloseTradeBase change, which lets the
        /// TradeBase dependency above fire.
        /// </summary>
        public static readonly DependencyProperty CloseTradeBaseProperty = DependencyProperty.Register(StringResolver.GetString(-997559468), typeof(PortfolioManager.ImportTransaction.Core.TradeModel.Final.CloseTradeBase), typeof(FinalTradeDetailView), new FrameworkPropertyMetadata(OnDependencyPropertyChanged));
        /// <summary>
        /// TradeBase
        /// </summary>
        public PortfolioManager.ImportTransaction.Core.TradeModel.Final.TradeBase TradeBase => CloseTradeBase;
        /// <summary>
        /// AddOwner shares the ticker list property with TickerLookUpEditor, so one value can flow
        /// to the editors inside this view under the same property.
        /// </summary>
        public static readonly DependencyProperty TickerBaseObjectsProperty = TickerLookUpEditor.TickerBaseObjectsProperty.AddOwner(typeof(FinalTradeDetailView));
        /// <summary>
        /// TickerBaseObjects
        /// </summary>
        public IEnumerable<PortfolioManager.DatabaseModel.TickerBaseObject> TickerBaseObjects {
            get {
                return (IEnumerable<PortfolioManager.DatabaseModel.TickerBaseObject>)this.GetValue(TickerBaseObjectsProperty);
            }
            set {
                this.SetValue(TickerBaseObjectsProperty, value);
            }
        }
        /// <summary>
        /// This shares the account list property with AccountSelector in the same way as the ticker
        /// list.
        /// </summary>
        public static readonly DependencyProperty AccountObjectsProperty = AccountSelector.AccountObjectsProperty.AddOwner(typeof(FinalTradeDetailView));
        /// <summary>
        /// AccountObjects
        /// </summary>
        public IEnumerable<PortfolioManager.DatabaseModel.AccountObject> AccountObjects {
            get {
                return (IEnumerable<PortfolioManager.DatabaseModel.AccountObject>)this.GetValue(AccountObjectsProperty);
            }
            set {
                this.SetValue(AccountObjectsProperty, value);
            }
        }

        public override void InitializePropertyDependencyTree(PropertyDependencyTree<string, string> tree) {
            base.InitializePropertyDependencyTree(tree);
            // TradeBase only returns CloseTradeBase, so a change to CloseTradeBase must also be
            // reported as a change to TradeBase, or bindings on TradeBase go stale.
            this.AddPropertyDependency<PortfolioManager.ImportTransaction.Core.TradeModel.Final.TradeBase, PortfolioManager.ImportTransaction.Core.TradeModel.Final.CloseTradeBase>(tree, () => TradeBase, () => CloseTradeBase);
        }
        public FinalTradeDetailView() {
            // Both state objects are built before InitializeComponent because the readonly fields
            // back getters that the XAML may bind to during loading.
            this.currencyState = new TradeCurrencyViewModel();
            this.userInterfaceState = new TradeEntryState();
            // The links forward change notices through RaisePropertyChanged; they must exist
            // before the binder registers on them on the next line.
            this.propertyChangedLinks = new PropertyChangedLinks(new Action<string>(RaisePropertyChanged));
            // Binding runs before InitializeComponent so that change notices raised while the XAML
            // is loaded are already forwarded.
            TradeViewCurrencyBinder.BindTradeBaseDetail(this.propertyChangedLinks, this);
            InitializeComponent();
        }
        public PortfolioManager.ImportTransaction.Core.TradeModel.Final.CloseTradeBase CloseTradeBase {
            get {
                return (PortfolioManager.ImportTransaction.Core.TradeModel.Final.CloseTradeBase)this.GetValue(CloseTradeBaseProperty);
            }
            set {
                this.SetValue(CloseTradeBaseProperty, value);
            }
        }
        readonly TradeCurrencyViewModel currencyState;
        public TradeCurrencyViewModel CurrencyState {
            get {
                return currencyState;
            }
        }
        readonly TradeEntryState userInterfaceState;
        /// <summary>
        /// UserInterfaceState
        /// </summary>
        public TradeEntryState UserInterfaceState {
            get {
                return userInterfaceState;
            }
        }
    }
}
