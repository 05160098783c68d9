/*
 * Dialog for editing a reinvestment trade, which it always reads fresh from the selected item of
 * the supplied open trade source. The constructor builds the trading note provider and change log
 * writer for that trade, links property-change notifications, then loads the XAML. OK validates
 * the trade and commits the session's unit of work only when there are no errors. The note buttons
 * open owned dialogs, or delete the selected note after a yes answer. The remaining properties
 * expose lookup lists for binding and two flags worked out from the trade's quantity records.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.TradingNote;
using PortfolioManager.Util.PropertyChangedLinker;
using PortfolioManager.Validation.Validator.DatabaseModel;

namespace Views
{
    // This is the dialog that is used to edit a OpenShareTradeObject
    // Reinvestment
    [ViewName("EditReinvestment")]
    public sealed partial class EditReinvestment : SessionWindowBase, ISplittable, ICurrencyConversionView2, INotifyPropertyChanged
    {
        #region Private Properties

        private readonly PropertyChangedLinks _propertyChangedLinks;
        /// <summary>
        /// The trade is not cached; OpenShareTradeObject casts this source's SelectedItem on every
        /// read.
        /// </summary>
        private readonly IModelObjectSource<OpenTradeBaseObject> _openTradeSource;
        private readonly TradingNoteListProvider _tradingNoteListProvider;
        private readonly ChangeLogWriter<OpenTradeBaseObject> _changeLogWriter;

        private bool _isCurrencyConversionRateEnabled;
        private TradingNoteObject _selectedTradingNoteObject;

        #endregion

        #region Constructors

        public EditReinvestment(ViewContext2 context, IModelObjectSource<OpenTradeBaseObject> openTradeSource)
            : base(context, openTradeSource.GetUnitOfWorkProvider())
        {
            _openTradeSource = openTradeSource;
            // This reads OpenShareTradeObject, so it depends on _openTradeSource being assigned on
            // the line above.
            _tradingNoteListProvider = new TradingNoteListProvider(
                Session.GetSessionProvider(), false, 
                OpenShareTradeObject);
            _changeLogWriter = 
                OpenTradeQueryBuilder.CreateChangeLogWriter<OpenTradeBaseObject>(
                    Session.UserObject, openTradeSource);

            // Notifications raised through these links, including the ones added by WindowBinder
            // and the quantity linker, reach listeners via RaisePropertyChanged.
            _propertyChangedLinks = new PropertyChangedLinks(
                RaisePropertyChanged);
            WindowBinder.Link(_propertyChangedLinks, this);
            OpenTradeQuantityLinker.LinkOpenTradeQuantity(_propertyChangedLinks, this);

            InitializeComponent();
        }

        #endregion

        #region Events

        private void OkBtn_OnClick(object sender, RoutedEventArgs e)
        {
            // The validator checks the current trade. Any error keeps the window open with nothing
            // committed.
            var validator = new OpenShareTradeObjectValidator(OpenShareTradeObject);

            if (!validator.Errors.HasErrors)
            {
                // Changes are saved through the session provider's unit of work, and the window
                // closes only after this call returns.
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                Close();
            }
            else
            {
                ValidationHelpers.ShowValidationErrors(this, validator.Errors);
            }
        }

        private void AddNoteBtn_OnClick(object sender, RoutedEventArgs e)
        {
            // The add dialog gets the whole note set rather than a single note, so it works on the
            // trade's full collection.
            var tradingNotes = _tradingNoteListProvider.GetTradingNoteObjectSet();

            DialogHelper.ShowOwnedDialog(
                () => new TradingNoteWindow(PortfolioManagerState, tradingNotes),
                this);
        }

        private void EditNoteBtn_OnClick(object sender, RoutedEventArgs e)
        {
            // ValidateTradingNote returning false stops the edit, so no dialog opens when the
            // selection fails its check.
            if (!ValidationHelpers.ValidateTradingNote(this, SelectedTradingNoteObject))
                return;

            var tradingNoteLink = _tradingNoteListProvider.GetNestedTradingNoteCollection(SelectedTradingNoteObject);

            DialogHelper.ShowOwnedDialog(
                () => new EditTradingNoteWindow(PortfolioManagerState, tradingNoteLink),
                this);
        }

        private void DeleteNoteBtn_OnClick(object sender, RoutedEventArgs e)
        {
            if (!ValidationHelpers.ValidateTradingNote(this, SelectedTradingNoteObject))
                return;

            // The note is deleted only after it passes validation and the user answers yes. A
            // refusal leaves TradingNotesSession unchanged.
            if (!ValidationHelpers.ConfirmYesNo(this))
                return;

            TradingNotesSession.DeleteItem(SelectedTradingNoteObject);
        }

        private void CloseBtn_OnClick(object sender, RoutedEventArgs e)
        {
            // Closing here skips validation and never calls CommitChanges.
            Close();
        }

        #endregion

        #region Public Properties

        public SessionWindowBase This
        {
            get { return this; }
        }

        public OpenShareTradeObject OpenShareTradeObject
        {
            // The cast expects the selected item to be an OpenShareTradeObject.
            get { return (OpenShareTradeObject) _openTradeSource.SelectedItem(); }
        }

        public bool IsCurrencyConversionRateEnabled
        {
            get { return _isCurrencyConversionRateEnabled; }
            set
            {
                // The anonymous object and the lambda give SetProperty the property name to report
                // when the value changes.
                SetProperty(ref _isCurrencyConversionRateEnabled, value,
                    () => GetPropertyName(() => IsCurrencyConversionRateEnabled),
                    new { IsCurrencyConversionRateEnabled });
            }
        }

        public SortableBindingList<BrokerageFormulaObject> BrokerageFormulaObjects
        {
            get { return Session.GetBrokerageFormulaQueries().GetFormulaList().DatabaseModelObjectCollection; }
        }

        public SortableBindingList<AccountObject> ActiveAccountObjects
        {
            get { return Session.GetAccountListModel().ActiveAccountObjects; }
        }

        public SortableBindingList<TradeGroupObject> ActiveTradeGroupObjects
        {
            get { return Session.GetTradeGroupRepository().ActiveTradeGroupObjects; }
        }

        public IObjectRepository<TradingNoteObject> TradingNotesSession
        {
            get { return _tradingNoteListProvider.TradingNotesSession; }
        }

        public TradingNoteObject SelectedTradingNoteObject
        {
            get { return _selectedTradingNoteObject; }
            set
            {
                SetProperty(ref _selectedTradingNoteObject, value,
                    () => GetPropertyName(() => SelectedTradingNoteObject),
                    new { SelectedTradingNoteObject });
            }
        }

        public bool FullEdit
        {
            get
            {
                // This is true when no open quantity has a close quantity. Close counts of 0 and 0
                // give true, 0 and 2 give false, and an empty quantity list gives true.
                return !OpenShareTradeObject.OpenTradeQuantityObjects.Select(a => a.CloseTradeQuantityObjects.Count)
                    .Any(a => a > 0);
            }
        }

        public bool HasBeenSplit
        {
            // This is true only when there are two or more quantity records. One record gives
            // false, and so does none.
            get { return OpenShareTradeObject.OpenTradeQuantityObjects.Count > 1; }
        }

        #endregion
    }
}
