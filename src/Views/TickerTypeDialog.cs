using System.Windows;
using System.Windows.Controls;
using PortfolioManager.DatabaseModel;

namespace Views {
    [DialogKey("SelectTickerType")]
    public sealed class TickerTypeDialog : SessionWindowBase, System.Windows.Markup.IComponentConnector {
        private readonly IObjectRepository<PortfolioManager.DatabaseModel.TickerBaseObject> tickerRepository;
        private readonly string symbol;
        private PortfolioManager.DatabaseModel.TickerType tickerType;
        internal System.Windows.Controls.Button cancelButton;
        internal System.Windows.Controls.Button confirmButton;
        private bool contentLoaded;

        public TickerTypeDialog(ViewContext2 state, IObjectRepository<PortfolioManager.DatabaseModel.TickerBaseObject> baseTickerList, string symbol) : base(state, baseTickerList.GetUnitOfWorkProvider()) {
            tickerRepository = baseTickerList;
            this.symbol = symbol;
            this.InitializeComponent();
        }

        private void OnConfirmClick(object sender, RoutedEventArgs e) {
            switch (TickerType) {
                case PortfolioManager.DatabaseModel.TickerType.Stock:
                    DialogHelper.ShowOwnedDialog(CreateStockTickerDialog, this);
                    break;
                case PortfolioManager.DatabaseModel.TickerType.CurrencyPair:
                    DialogHelper.ShowOwnedDialog(() => new CurrencyPairTickerDialog(PortfolioManagerState, tickerRepository, symbol), this);
                    break;
                case PortfolioManager.DatabaseModel.TickerType.Futures:
                    DialogHelper.ShowOwnedDialog(CreateFuturesTickerDialog, this);
                    break;
                default:
                    throw new InvalidEnumException(TickerType, StringResolver.GetString(-997561997));
            }
            this.Close();
        }
        public PortfolioManager.DatabaseModel.TickerType TickerType {
            get => tickerType;
            set => tickerType = value;
        }

        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        public void InitializeComponent() {
            if (this.contentLoaded) {
                return;
            }
            this.contentLoaded = true;
            System.Uri resourceLocator = new System.Uri(StringResolver.GetString(-997616360), System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocator);
        }

        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        internal System.Delegate CreateEventDelegate(System.Type delegateType, string handler) {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }

        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId) {
                case 1:
                    this.cancelButton = (System.Windows.Controls.Button)target;
                    this.cancelButton.Click += new System.Windows.RoutedEventHandler(
                        delegate (object sender, System.Windows.RoutedEventArgs e) {
                            this.Close();
                        }
                    );
                    break;
                case 2:
                    this.confirmButton = (System.Windows.Controls.Button)target;
                    this.confirmButton.Click += new System.Windows.RoutedEventHandler(this.OnConfirmClick);
                    break;

                default:
                    this.contentLoaded = true;
                    break;
            }
        }

        private Window CreateStockTickerDialog() {
            return new NewStockTicker(PortfolioManagerState, tickerRepository, symbol);
        }

        private Window CreateFuturesTickerDialog() {
            return new FuturesTickerWindow(PortfolioManagerState, tickerRepository, symbol);
        }
    }
}
