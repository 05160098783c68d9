/*
 * Drives a window for creating a new watch list and its symbols. The constructor creates the
 * WatchListObject, then a symbol loader bound to it, then a change log writer over the loader's
 * symbols, so that order must be kept. InitializeComponent runs last, so bindings see filled
 * properties. The add and remove buttons edit the loader's symbol collection. OK validates the
 * watch list and commits the session's unit of work before closing, while Cancel closes without
 * committing.
 */
using System;
using System.Windows;
using DevExpress.Xpf.Core;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Validation.Validator.DatabaseModel;

namespace Views
{
    /// <summary>
    /// Interaction logic for NewWatchList.xaml
    /// </summary>
    [ViewName("NewWatchList")]
    public sealed partial class NewWatchList : SessionWindowBase
    {
        private readonly IObjectRepository<WatchListObject> pm_MetadataCollection;
        private readonly WatchListSymbolLoader pm_SymbolLoader;
        private readonly ChangeLogWriter<WatchListObject> pm_ChangeLogWriter;

        private SymbolObject pm_SelectedSymbolObject;
        private WatchListObject pm_WatchListObject;

        /// <summary>
        /// The base class and the symbol loader both take their unit of work provider from the same
        /// repository.
        /// </summary>
        public NewWatchList(ViewContext2 context, IObjectRepository<WatchListObject> metadataCollection) : base(context, metadataCollection.GetUnitOfWorkProvider())
        {
            pm_MetadataCollection = metadataCollection;
            WatchListObject = metadataCollection.CreateObject<WatchListObject>();
            pm_SymbolLoader = new WatchListSymbolLoader(metadataCollection.GetUnitOfWorkProvider(), false, WatchListObject);

            pm_ChangeLogWriter = WatchListCache.CreateChangeLogWriter(Session.UserObject, metadataCollection, WatchListObject, pm_SymbolLoader.GetSymbols());

            InitializeComponent();
        }

        /// <summary>
        /// Returns the loader's live collection, so adds and deletes through the loader show up in
        /// the bound list.
        /// </summary>
        public SortableBindingList<SymbolObject> SymbolObjects { get { return pm_SymbolLoader.GetSymbols().DatabaseModelObjectCollection; } }

        public SymbolObject SelectedSymbolObject
        {
            get { return pm_SelectedSymbolObject; }
            // The ValueHolder is built from the getter before SetProperty runs, so it holds the
            // previous selection, not the new value.
            set { SetProperty(ref pm_SelectedSymbolObject, value, () => this.GetPropertyName(() => SelectedSymbolObject), new ValueHolder<SymbolObject>(SelectedSymbolObject)); }
        }

        public WatchListObject WatchListObject
        {
            get { return pm_WatchListObject; }
            set { SetProperty(ref pm_WatchListObject, value, () => this.GetPropertyName(() => WatchListObject), new ValueHolder<WatchListObject>(WatchListObject)); }
        }

        private void AddSymbolButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            TickerSymbolsDialog tickerSymbolsDialog;
            // Returns without changes if the dialog could not be shown or the user cancelled it.
            if (!DialogHelper.TryShowDialog<TickerSymbolsDialog>(CreateTickerSymbolsDialog, out tickerSymbolsDialog, this) || tickerSymbolsDialog.CancelClicked) return;

            try
            {
                // A FormatException from parsing or adding tickers is shown to the user, while
                // other exceptions are not caught here.
                var tickerSymbolsArray = StaWindowHelper.ParseDelimitedValues(tickerSymbolsDialog.InputTickerSymbolsModel.TickerSymbols);

                pm_SymbolLoader.AddTickers(tickerSymbolsDialog.InputTickerSymbolsModel.SelectedMarketObject, tickerSymbolsArray);
            }
            catch (FormatException ex)
            {
                DXMessageBox.Show(this, ex.Message, "Message", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private TickerSymbolsDialog CreateTickerSymbolsDialog()
        {
            return new TickerSymbolsDialog(PortfolioManagerState, Session.GetSessionProvider());
        }

        private void RemoveSymbolButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Returns when ValidateSymbol rejects the current selection, so DeleteItem only gets a
            // selection it accepted.
            if (!ValidationHelpers.ValidateSymbol(this, SelectedSymbolObject)) return;

            pm_SymbolLoader.GetSymbols().DeleteItem(SelectedSymbolObject);
        }

        private void CancelButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Close();
        }

        private void OkButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Validation runs on the watch list object, and a commit happens only when it reports
            // no errors.
            var validator = new WatchListObjectValidator(WatchListObject, true);
            if (!validator.Errors.HasErrors)
            {
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();

                Close();
            }
            else
            {
                // On errors the window stays open and nothing is committed, so the user can
                // correct the input and press OK again.
                ValidationHelpers.ShowValidationErrors(this, validator.Errors);
                return;
            }
        }
    }
}
