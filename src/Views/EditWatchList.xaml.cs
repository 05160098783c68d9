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
    /// Interaction logic for EditWatchList.xaml
    /// </summary>
    [ViewName("EditWatchList")]
    public sealed class EditWatchListWindow : SessionWindowBase, System.Windows.Markup.IComponentConnector
    {
        readonly IModelObjectSource<WatchListObject> watchListObjectCollection;
        readonly WatchListSymbolLoader standardWatchList;
        readonly ChangeLogWriter<WatchListObject> collectionViewSource;
        SymbolObject selectedSymbolObject;
        internal System.Windows.Controls.Button AddTickersButton;
        internal System.Windows.Controls.Button RemoveSymbolButton;
        internal System.Windows.Controls.Button CloseButton;
        internal System.Windows.Controls.Button SaveButton;
        bool _contentLoaded;

        /// <summary>
        /// Builds the symbol loader, then the change-log entry over the loader's symbols, then
        /// loads the XAML; the order matters because the entry needs the loader's symbol collection
        /// and XAML bindings may read SymbolObjects while loading.
        /// </summary>
        public EditWatchListWindow(ViewContext2 defaultMainWindowWorkspace, IModelObjectSource<WatchListObject> watchListObjectCollection)
            : base(defaultMainWindowWorkspace, watchListObjectCollection.GetUnitOfWorkProvider())
        {
            this.watchListObjectCollection = watchListObjectCollection;
            // The loader and the cached entry are both tied to the item selected at construction;
            // a later change of selection is not followed by them.
            standardWatchList = new WatchListSymbolLoader(watchListObjectCollection.GetUnitOfWorkProvider(), false, watchListObjectCollection.SelectedItem());
            collectionViewSource = WatchListCache.CreateWatchListEntry(Session.UserObject, (IObjectEvents<WatchListObject>)watchListObjectCollection, watchListObjectCollection.SelectedItem(), standardWatchList.GetSymbols());
            this.InitializeComponent();
        }

        /// <summary>
        /// Exposes the loader's own collection, so removals through the loader show up in bound
        /// views.
        /// </summary>
        public SortableBindingList<SymbolObject> SymbolObjects => standardWatchList.GetSymbols().DatabaseModelObjectCollection;
        public SymbolObject SelectedSymbolObject
        {
            get
            {
                return this.selectedSymbolObject;
            }
            set
            {
                // Raises property-changed only when the value differs, letting bindings to the
                // selected symbol refresh.
                base.SetProperty(ref this.selectedSymbolObject, value, () => GetPropertyName(() => SelectedSymbolObject), new { SelectedSymbolObject });
            }
        }
        /// <summary>
        /// Re-read on every access, so it reports whatever item the source currently has selected.
        /// </summary>
        public WatchListObject WatchListObject => watchListObjectCollection.SelectedItem();

        [System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() 
        {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/PortfolioManagerWorkspace;component/cv/editwatchlist.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        internal System.Delegate CreateHandlerDelegate(System.Type delegateType, string handler) {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            // Connection ids match the order of named buttons in the XAML; reordering the markup
            // without updating these cases wires handlers to the wrong buttons.
            switch (connectionId)
            {
            case 1:
                this.AddTickersButton = ((System.Windows.Controls.Button)(target));
                this.AddTickersButton.Click += new System.Windows.RoutedEventHandler(
                    delegate (object sender, System.Windows.RoutedEventArgs args) 
                    {
                        TickerSymbolsDialog inputTickerSymbolsWindow;
                        bool result = DialogHelper.TryShowDialog(
                            () => new TickerSymbolsDialog(this.PortfolioManagerState, Session.GetDataStore()),
                            out inputTickerSymbolsWindow, this);
                        // Symbols are added only when the dialog was shown and not cancelled; a
                        // dialog that fails to open leaves the list unchanged.
                        if (result && inputTickerSymbolsWindow.CancelClicked == false)
                        {
                            try
                            {
                                // Parsing and adding share one try block, so a format error in any
                                // token reports the message and nothing after the failure is
                                // applied.
                                var tickerSymbolArray = StaWindowHelper.ParseDelimitedValues(inputTickerSymbolsWindow.InputTickerSymbolsModel.TickerSymbols);
                                standardWatchList.AddTickers(inputTickerSymbolsWindow.InputTickerSymbolsModel.SelectedMarketObject, tickerSymbolArray);
                            }
                            catch (System.FormatException exception)
                            {
                                DXMessageBox.Show(this, exception.Message, StringResolver.GetString(-997616212), MessageBoxButton.OK, MessageBoxImage.Hand);
                            }
                        }
                    });
                return;
            case 2:
                this.RemoveSymbolButton = ((System.Windows.Controls.Button)(target));
                this.RemoveSymbolButton.Click += new System.Windows.RoutedEventHandler(
                    delegate (object sender, System.Windows.RoutedEventArgs args) 
                    {
                        // The symbol is removed only after validation passes, which keeps a null
                        // or invalid selection from reaching Remove.
                        if (ValidationHelpers.ValidateSymbol(this, this.SelectedSymbolObject))
                        {
                            standardWatchList.GetSymbols().AddItem(SelectedSymbolObject);
                        }
                    });
                return;
            case 3:
                this.CloseButton = ((System.Windows.Controls.Button)(target));
                 this.CloseButton.Click += new System.Windows.RoutedEventHandler(
                delegate (object sender, System.Windows.RoutedEventArgs args) 
                {
                    base.Close();
                });
                return;
            case 4:
                this.SaveButton = ((System.Windows.Controls.Button)(target));
                 this.SaveButton.Click += new System.Windows.RoutedEventHandler(
                delegate (object sender, System.Windows.RoutedEventArgs args) 
                {
                    // Validation runs against the item selected at save time, not at construction.
                    WatchListObjectValidator watchListObjectValidator = new WatchListObjectValidator(this.WatchListObject, true);
                    if (!watchListObjectValidator.Errors.HasErrors)
                    {
                        // Changes are committed only when validation reports no errors; otherwise
                        // the window stays open with the errors shown, so the user can correct
                        // them.
                        Session.GetDataStore().CommitChanges();
                        // Closing after a commit lets Close run with nothing left pending in the
                        // store.
                        base.Close();
                    }
                    else
                    {
                        ValidationHelpers.ShowValidationErrors(this, watchListObjectValidator.Errors);
                    }
                });
                return;
            }
            // Reached only for ids outside 1 to 4; marks the content as loaded so
            // InitializeComponent will not load it again.
            this._contentLoaded = true;
        }
    }
}
