/*
 * Dialog where the user picks an instrument type and then opens the matching open-trade entry
 * window as an owned dialog. Each entry window receives the shared view context and the session's
 * current open trades. After that window is shown, this one closes only when the user's general
 * settings ask for it; Cancel closes immediately.
 */
#region

using System.Windows;
using PortfolioManager.DatabaseModel;

#endregion

namespace Views
{
    /// <summary>
    /// Interaction logic for SelectInstrumentTypeWindow.xaml
    /// </summary>
    [ViewName("SelectInstrumentType")]
    public sealed partial class SelectInstrumentTypeWindow : SessionWindowBase
    {
        #region Fields

        private InstrumentType _selectedInstrumentType;

        #endregion

        #region Properties

        #region SelectedInstrumentType

        /// <summary>
        /// InstrumentType
        /// </summary>
        public InstrumentType SelectedInstrumentType
        {
            get => _selectedInstrumentType;
            set => this.SetProperty(ref _selectedInstrumentType, value, () => this.GetPropertyName(() => SelectedInstrumentType), new { SelectedInstrumentType });
        }

        #endregion

        /// <summary>
        /// Read from the settings store on every access, so a changed setting applies at the next
        /// confirm without reopening this window.
        /// </summary>
        public bool AutomaticallyCloseSelectInstrumentTypeWindow => AppSettingsStore.Instance.UserGeneralSettings.AutomaticallyCloseSelectInstrumentTypeWindow;

        #endregion

        #region Constructors

        public SelectInstrumentTypeWindow(ViewContext2 portfolioManagerState)
            : base(portfolioManagerState, true)
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void ConfirmButton_Click(object sender, RoutedEventArgs e)
        {
            switch (SelectedInstrumentType)
            {
                case InstrumentType.Share:
                    // The window and its open-trades query are built inside a lambda, so nothing
                    // is created here unless ShowOwnedDialog invokes it.
                    DialogHelper.ShowOwnedDialog(() => new OpenShareTradeWindow(PortfolioManagerState, Session.GetOpenTradeQueryBuilder().GetAllOpenTrades()), this);
                    break;
                case InstrumentType.ShareMargin:
                    DialogHelper.ShowOwnedDialog(() => new OpenShareMarginTradeWindow2(PortfolioManagerState, Session.GetOpenTradeQueryBuilder().GetAllOpenTrades()), this);
                    break;
                case InstrumentType.Futures:
                    DialogHelper.ShowOwnedDialog(() => new OpenFuturesTradeEntryWindow(PortfolioManagerState, Session.GetOpenTradeQueryBuilder().GetAllOpenTrades()), this);
                    break;
                case InstrumentType.Forex:
                    DialogHelper.ShowOwnedDialog(() => new OpenForexTradeWindow2(PortfolioManagerState, Session.GetOpenTradeQueryBuilder().GetAllOpenTrades()), this);
                    break;
                default:
                    // Any value outside the four handled types throws, so no window is opened and
                    // this one stays open.
                    throw new InvalidEnumException(SelectedInstrumentType, nameof(SelectedInstrumentType));
            }

            if (AutomaticallyCloseSelectInstrumentTypeWindow)
                Close();
        }

        #endregion
    }
}
