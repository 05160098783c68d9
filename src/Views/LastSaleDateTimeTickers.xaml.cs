/*
 * Lists the tickers in the session's ticker repository and lets the user add, open, import, delete
 * and clear quotes for them. Most actions open a dialog owned by this window and then commit the
 * session provider, so changes made through the dialog or repository are saved. Opening a ticker
 * or its commands first validates SelectedTickerBaseObject and skips tickers marked for deletion.
 * Clearing quotes acts on tickers whose IsSelected flag is set and then asks other views to reload
 * through the message bus.
 */
using DevExpress.Xpf.Core;
using PortfolioManager.DatabaseModel;
using System;
using System.Linq;
using System.Windows;

namespace Views
{
    [ViewName("Tickers")]
    public sealed partial class TickerListWindow : SessionWindowBase
    {
        /// <summary>
        /// Expression-bodied, so each read goes back to the repository and binds to whatever
        /// collection GetTickers returns at that moment rather than a cached copy.
        /// </summary>
        public SortableBindingList<TickerBaseObject> TickerBaseObjects => Session.GetTickerRepository().GetTickers().DatabaseModelObjectCollection;
        TickerBaseObject selectedTickerBaseObject;
        public TickerBaseObject SelectedTickerBaseObject {
            get => selectedTickerBaseObject;
            set => SetProperty(ref selectedTickerBaseObject, value, () => this.GetPropertyName(() => SelectedTickerBaseObject), new { SelectedTickerBaseObject });
        }
        public TickerListWindow(ViewContext2 portfolioManagerState) : base(portfolioManagerState, true)
        {
            InitializeComponent();
        }
        private void AddTickerClicked(object sender, RoutedEventArgs e)
        {
            // The object set is fetched before the dialog is built and passed to it, so the dialog
            // works in the same session that is committed below.
            var sessionTickers = Session.GetTickerRepository().GetTickerObjectSet();
            DialogHelper.ShowOwnedDialog(() =>
            {
                return new TickerTypeDialog(PortfolioManagerState, sessionTickers, string.Empty);
            }, this);
            // Commits the session after the modal dialog closes, so tickers added by type are
            // saved and appear without reopening the window.
            Session.GetSessionProvider().CommitChanges();
        }
        private void OpenClicked(object sender, RoutedEventArgs e)
        {
            // The && short-circuits, so MarkedForDeletion is only read once ValidateTickerBase has
            // returned true; a ticker already marked for deletion is ignored without a message.
            if (ValidationHelpers.ValidateTickerBase(this, SelectedTickerBaseObject) && !SelectedTickerBaseObject.MarkedForDeletion)
            {
                // Each type check opens its own edit window on a nested collection for that
                // ticker, commits after the dialog closes and returns, so the throw below is
                // reached only for a type none of the three checks match.
                if (SelectedTickerBaseObject is StockTickerObject stockTicker)
                {
                    DialogHelper.ShowOwnedDialog(() =>
                    {
                        return new StockTickerEditWindow(PortfolioManagerState, Session.GetTickerRepository().GetNestedTickerCollection(stockTicker));
                    }, this);
                    Session.GetSessionProvider().CommitChanges();
                    return;
                }
                if (SelectedTickerBaseObject is CurrencyPairTickerObject currencyPairTicker)
                {
                    DialogHelper.ShowOwnedDialog(() =>
                    {
                        return new EditCurrencyPairTickerWindow(PortfolioManagerState, Session.GetTickerRepository().GetNestedTickerCollection(currencyPairTicker));
                    }, this);
                    Session.GetSessionProvider().CommitChanges();
                    return;
                }
                if (SelectedTickerBaseObject is FuturesTickerObject futuresTicker)
                {
                    DialogHelper.ShowOwnedDialog(() =>
                    {
                        return new FuturesTickerEditWindow(PortfolioManagerState, Session.GetTickerRepository().GetNestedTickerCollection(futuresTicker));
                    }, this);
                    Session.GetSessionProvider().CommitChanges();
                    return;
                }
                // The message ends with the runtime type name of the unmatched ticker.
                throw new Exception(StringResolver.GetString(-997616183) + SelectedTickerBaseObject.GetType());
            }
        }
        private void OpenTickerCommandsClicked(object sender, RoutedEventArgs e)
        {
            if (ValidationHelpers.ValidateTickerBase(this, SelectedTickerBaseObject) && !SelectedTickerBaseObject.MarkedForDeletion)
            {
                new WindowLoader<TickerCommandModel>(() =>
                {
                    // The lambda reads SelectedTickerBaseObject when the loader calls it, not when
                    // the click is handled.
                    return new TickerCommandModel(PortfolioManagerState, SelectedTickerBaseObject.TypeSafeTickerBaseObjectID);
                }).OpenWindow(this);
            }
        }
        private void DeleteClicked(object sender, RoutedEventArgs e)
        {
            if (ValidationHelpers.ConfirmYesNo(this))
            {                
                // Built from the current user and the ticker collection before any ticker is
                // marked, so it exists before the marking and the commit run.
                TickerRepository.CreateChangeLogWriter<TickerBaseObject>(Session.UserObject, Session.GetTickerRepository().GetTickers());
                // Acts on the repository's own selection rather than on SelectedTickerBaseObject,
                // and no validation step comes before it.
                Session.GetTickerRepository().MarkSelectedForDeletion();
                Session.GetSessionProvider().CommitChanges();
            }
        }
        private void ClearQuotesClicked(object sender, RoutedEventArgs e)
        {
            var wmtdlg = DialogHelper.TryShowDialog(() => { return new SelectTickerQuotesTypeToDeleteView(); }, out SelectTickerQuotesTypeToDeleteView dlg, this);
            // Continues only if the dialog was shown, not cancelled, and at least one quote type
            // was chosen; a null or empty list of types does nothing.
            if (wmtdlg && !dlg.GetPresenter().CancelClicked && dlg.GetPresenter().SelectedTickerQuotesTypes != null && dlg.GetPresenter().SelectedTickerQuotesTypes.Count > 0)
            {
                // Covers every ticker with IsSelected set; each flag is cleared once its quotes
                // are gone, so the marks do not carry over to the next action.
                var selectedTickerInstance = TickerBaseObjects.Where(t => t.IsSelected);
                if (selectedTickerInstance.Any())
                {
                    foreach(var t in selectedTickerInstance)
                    {
                        TickerDataStore.ClearQuotes(t.TypeSafeTickerBaseObjectID, dlg.GetPresenter().SelectedTickerQuotesTypes);
                        t.IsSelected = false;
                    }
                    // Sent once after the loop, and only when at least one ticker was cleared, so
                    // listeners reload tickers a single time.
                    MessageBus.GetInstance().Publish(Views.ReloadRequestType.ReloadTickers);
                }
            }
        }
        private void ImportClicked(object sender, RoutedEventArgs e)
        {
            if (DialogHelper.TryShowDialog(() => { return new InputTickerSymbolsWindow(PortfolioManagerState, Session.GetSessionProvider()); }, out InputTickerSymbolsWindow dialog, this) && !dialog.CancelClicked)
            {
                try
                {
                    // Parsing and AddTickers are both inside the try, so a FormatException from
                    // either is shown in a message box and the commit is skipped.
                    var tickerSymbols = StaWindowHelper.ParseDelimitedValues(dialog.InputTickerSymbolsModel.TickerSymbols);
                    Session.GetTickerRepository().AddTickers(dialog.InputTickerSymbolsModel.SelectedMarketObject, dialog.InputTickerSymbolsModel.TickerType, tickerSymbols);
                    Session.GetSessionProvider().CommitChanges();
                }
                catch (FormatException ex)
                {
                    DXMessageBox.Show(this, ex.Message, StringResolver.GetString(-997616212), MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
        }
    }
}
