/*
 * A window for editing the currently selected watch list. The constructor builds a symbol loader
 * for that list and a change-log writer over the loader's symbol collection, then loads the
 * markup. The SymbolObjects binding, the add button and the remove button all work on that one
 * loaded collection. Adding tickers goes through a dialog and parses its delimited text. Saving
 * validates the watch list and commits the session's unit of work only when no errors are found.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using PortfolioManager;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Validation.Validator.DatabaseModel;
using System.Windows.Media.Animation;

namespace Views
{
    /// <summary>
    /// Interaction logic for cv/editwatchlist.xaml
    /// </summary>
    [ViewName("EditWatchList")]
    public sealed partial class EditWatchListWindow : SessionWindowBase
    {
        readonly IModelObjectSource<WatchListObject> watchListObjectCollection;
        readonly WatchListSymbolLoader symbolLoader;
        readonly ChangeLogWriter<WatchListObject> changeLogWriter;
        SymbolObject selectedSymbolObject;

        public EditWatchListWindow(ViewContext2 context, IModelObjectSource<WatchListObject> watchListObjectCollection)
            : base(context, watchListObjectCollection.GetUnitOfWorkProvider())
        {
            this.watchListObjectCollection = watchListObjectCollection;
            // The loader gets the same unit-of-work provider passed to the base constructor, plus
            // the watch list that is selected when the window opens.
            symbolLoader = new WatchListSymbolLoader(watchListObjectCollection.GetUnitOfWorkProvider(), false, watchListObjectCollection.SelectedItem());
            changeLogWriter = WatchListCache.CreateChangeLogWriter(Session.UserObject, watchListObjectCollection, watchListObjectCollection.SelectedItem(), symbolLoader.GetSymbols());
            // Runs after the fields are set, so bindings to SymbolObjects and WatchListObject find
            // a loader when the markup loads.
            this.InitializeComponent();
        }

        public SortableBindingList<SymbolObject> SymbolObjects => symbolLoader.GetSymbols().DatabaseModelObjectCollection;
        public SymbolObject SelectedSymbolObject
        {
            get
            {
                return this.selectedSymbolObject;
            }
            set
            {
                // The property name comes from the expression, so renaming the property keeps the
                // name the base class receives.
                base.SetProperty(ref this.selectedSymbolObject, value, () => GetPropertyName(() => SelectedSymbolObject), new { SelectedSymbolObject });
            }
        }
        /// <summary>
        /// Read from the collection on every access rather than cached, so it follows the
        /// collection's current selection.
        /// </summary>
        public WatchListObject WatchListObject => watchListObjectCollection.SelectedItem();

        private void AddTickersButton_Click(object sender, System.Windows.RoutedEventArgs args)
        {
            TickerSymbolsDialog inputTickerSymbolsWindow;
            bool result = DialogHelper.TryShowDialog(
                () => new TickerSymbolsDialog(this.PortfolioManagerState, Session.GetSessionProvider()),
                out inputTickerSymbolsWindow, this);
            // Tickers are added only when the dialog was shown and the user did not cancel it.
            if (result && inputTickerSymbolsWindow.CancelClicked == false)
            {
                try
                {
                    // If parsing throws a FormatException, AddTickers is skipped and the message
                    // is shown instead.
                    var tickerSymbolArray = StaWindowHelper.ParseDelimitedValues(inputTickerSymbolsWindow.InputTickerSymbolsModel.TickerSymbols);
                    symbolLoader.AddTickers(inputTickerSymbolsWindow.InputTickerSymbolsModel.SelectedMarketObject, tickerSymbolArray);
                }
                catch (System.FormatException exception)
                {
                    DXMessageBox.Show(this, exception.Message, StringResolver.GetString(-997616212), MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
        }

        private void RemoveSymbolButton_Click(object sender, System.Windows.RoutedEventArgs args)
        {
            // The selected symbol is deleted only when ValidateSymbol returns true.
            if (ValidationHelpers.ValidateSymbol(this, this.SelectedSymbolObject))
            {
                symbolLoader.GetSymbols().DeleteItem(SelectedSymbolObject);
            }
        }

        private void CloseButton_Click(object sender, System.Windows.RoutedEventArgs args)
        {
            base.Close();
        }

        private void SaveButton_Click(object sender, System.Windows.RoutedEventArgs args)
        {
            // On errors the window stays open and shows them, so nothing is committed until
            // validation passes.
            WatchListObjectValidator watchListObjectValidator = new WatchListObjectValidator(this.WatchListObject, true);
            if (!watchListObjectValidator.Errors.HasErrors)
            {
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                base.Close();
            }
            else
            {
                ValidationHelpers.ShowValidationErrors(this, watchListObjectValidator.Errors);
            }
        }
    }
}
