/*
 * A dialog that lets the user choose trade groups, trade group unions or a watch list as a trade
 * filter, and writes the choice into the TradesFilterModel passed in by the caller. The
 * constructor first turns the IDs already stored in the model into loaded objects, then links this
 * window's selection properties so that each new selection copies its IDs back into the model, and
 * then opens an edit on the model. When the window closes, the edit is committed only if OK passed
 * validation; any other way of closing cancels it. The lists offered for selection are fetched
 * from the LazyDataContext each time their property is read.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PortfolioManager.DatabaseModel;
using PortfolioManager.UI.Window.SelectTradeFilter;
using PortfolioManager.Util;
using PortfolioManager.Util.PropertyChangedLinker;
using PortfolioManager.Validation.Validator.UI.Window.SelectTradeFilter;

#pragma warning disable 1591

namespace Views
{
    [ViewName("SelectTradeFilter")]
    public sealed partial class SelectTradeFilterWindow : ErrorHandlingWindowBase
    {
        private readonly LazyDataContext _dataContext;
        private readonly PropertyChangedLinks _propertyChangedLinks;
        /// <summary>
        /// Set only after validation succeeds; ExecuteOnClose reads it to choose between EndEdit
        /// and CancelEdit, so closing by Cancel or by the title bar leaves it false and discards
        /// the edit.
        /// </summary>
        private bool _okButtonWasClicked;
        private AccountObject _selectedAccountObject;
        /// <summary>
        /// The selection fields are seeded directly in ViewModelToClassLink rather than through
        /// their setters, so no change notification fires and no link copies IDs back into the
        /// model during construction.
        /// </summary>
        private IList<TradeGroupObject> _selectedTradeGroupObjects;
        private IList<TradeGroupUnionObject> _selectedTradeGroupUnionObjects;
        private WatchListObject _selectedWatchListObject;
        private readonly TradesFilterModel _tradesFilterModel;

        public SelectTradeFilterWindow(ModelKey<UserObject> userKey, TradesFilterModel tradeFilterModel)
        {
            _dataContext = new LazyDataContext(userKey, false, false);
            _propertyChangedLinks = new PropertyChangedLinks(RaisePropertyChanged);
            _tradesFilterModel = tradeFilterModel;
            _okButtonWasClicked = false;


            // Must run before InitPropertyChangedLinks and BeginEdit, because it only reads the
            // caller's IDs to preselect the matching objects.
            ViewModelToClassLink(tradeFilterModel);
            InitPropertyChangedLinks();

            // Any change made to the model from here on, including values pushed in by bindings
            // that InitializeComponent creates, belongs to this edit and is undone by CancelEdit.
            TradesFilterModel.BeginEdit();
            InitializeComponent();
        }

        private void InitPropertyChangedLinks()
        {
            // Each link runs its action only when the watched property changes and the condition
            // holds, so setting a selection to null leaves the model's stored IDs unchanged.
            _propertyChangedLinks.WatchShallow(this, model_p => model_p.SelectedTradeGroupObjects, () => SelectedTradeGroupObjects != null,
                () =>
                {
                    TradesFilterModel.SelectedTradeGroupObjectIDs = SelectedTradeGroupObjects.Select(
                        tradeGroupObject => tradeGroupObject.TypeSafeTradeGroupObjectID).AsReusable();
                }
            );

            _propertyChangedLinks.WatchShallow(this, model_p => model_p.SelectedTradeGroupUnionObjects, () => SelectedTradeGroupUnionObjects != null,
                () =>
                {
                    TradesFilterModel.SelectedTradeGroupUnionObjectIDs = SelectedTradeGroupUnionObjects.Select(
                        tradeGroupUnionObject => tradeGroupUnionObject.TypeSafeTradeGroupUnionObjectID).AsReusable();
                }
            );

            _propertyChangedLinks.WatchShallow(this, model_p => model_p.SelectedWatchListObject, () => SelectedWatchListObject != null,
                () => { TradesFilterModel.SelectedWatchListObjectID = SelectedWatchListObject.TypeSafeWatchListObjectID; }
            );
        }

        private void ViewModelToClassLink(TradesFilterModel filterModel)
        {
            var tradesFilterModel = new
            {
                TradesFilterModel = filterModel
            };

            if (tradesFilterModel.TradesFilterModel.IsTradeGroupSelected)
            {
                // Join keeps only groups whose ID appears in the model, in the order of
                // TradeGroupObjects; for example, groups with IDs 1, 3 and 5 and stored IDs {3, 7}
                // give just group 3, and a duplicated stored ID yields that group twice.
                _selectedTradeGroupObjects = TradeGroupObjects
                   .Join(tradesFilterModel.TradesFilterModel.SelectedTradeGroupObjectIDs,
                    tradeGroupObject => tradeGroupObject.TypeSafeTradeGroupObjectID,
                      id => id,
                      (tradeGroupObject, id) => tradeGroupObject)
                   .AsReusable();
            }

            if (tradesFilterModel.TradesFilterModel.IsTradeGroupUnionSelected)
            {
                _selectedTradeGroupUnionObjects = TradeGroupUnionObjects
                   .Join(tradesFilterModel.TradesFilterModel.SelectedTradeGroupUnionObjectIDs,
                        tradeGroupUnionObject => tradeGroupUnionObject.TypeSafeTradeGroupUnionObjectID,
                        id => id,
                        (tradeGroupUnionObject, id) => tradeGroupUnionObject)
                   .AsReusable();
            }

            if (tradesFilterModel.TradesFilterModel.IsWatchListSelected)
            {
                // FirstOrDefault leaves the selection null when no loaded watch list has the
                // stored ID.
                _selectedWatchListObject = WatchListObjects.Where(
                    watchListObject => watchListObject.TypeSafeWatchListObjectID == tradesFilterModel.TradesFilterModel.SelectedWatchListObjectID
                ).FirstOrDefault();
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // validation of all fields is needed here, because a binding is not on all fields available
            var tradesFilterModelValidator = new TradesFilterModelValidator(TradesFilterModel);

            // On success the flag is set before Close so ExecuteOnClose commits; on failure the
            // errors are shown and the window stays open with the edit still pending.
            if (!tradesFilterModelValidator.Errors.HasErrors)
            {
                _okButtonWasClicked = true;
                Close();
                return;
            }

            ValidationHelpers.ShowValidationErrors(this, tradesFilterModelValidator.Errors);
        }

        protected override void ExecuteOnClose()
        {
            // The base close handling runs first, then the model edit is committed or rolled back
            // according to how the dialog was left.
            base.ExecuteOnClose();

            if (_okButtonWasClicked)
            {
                TradesFilterModel.EndEdit();
            }
            else
            {
                TradesFilterModel.CancelEdit();
            }
        }

        /// <summary>
        /// Each read queries the data context again rather than caching the collection in this
        /// window.
        /// </summary>
        public SortableBindingList<AccountObject> AccountObjects => _dataContext.GetAccountListModel()
           .GetAllAccounts().DatabaseModelObjectCollection;

        public AccountObject SelectedAccountObject
        {
            get { return _selectedAccountObject; }
            set
            {
                // SetProperty raises the change notification that the links set up in
                // InitPropertyChangedLinks react to.
                SetProperty(ref _selectedAccountObject, value, () => GetPropertyName(() => SelectedAccountObject),
                    new { SelectedAccountObject });
            }
        }


        public SortableBindingList<TradeGroupObject> TradeGroupObjects => _dataContext.GetTradeGroupRepository()
           .GetGroups().DatabaseModelObjectCollection;

        public IList<TradeGroupObject> SelectedTradeGroupObjects
        {
            get { return _selectedTradeGroupObjects; }
            set
            {
                SetProperty(ref _selectedTradeGroupObjects, value, () => GetPropertyName(() => SelectedTradeGroupObjects),
                    new { SelectedTradeGroupObjects });
            }
        }


        public SortableBindingList<TradeGroupUnionObject> TradeGroupUnionObjects => _dataContext.GetTradeGroupUnionCatalog()
           .GetAllUnions().DatabaseModelObjectCollection;

        public IList<TradeGroupUnionObject> SelectedTradeGroupUnionObjects
        {
            get { return _selectedTradeGroupUnionObjects; }
            set
            {
                SetProperty(ref _selectedTradeGroupUnionObjects, value,
                    () => GetPropertyName(() => SelectedTradeGroupUnionObjects), new { SelectedTradeGroupUnionObjects });
            }
        }


        public SortableBindingList<WatchListObject> WatchListObjects => _dataContext.GetWatchListCache()
           .GetWatchLists().DatabaseModelObjectCollection;

        public WatchListObject SelectedWatchListObject
        {
            get { return _selectedWatchListObject; }
            set
            {
                SetProperty(ref _selectedWatchListObject, value, () => GetPropertyName(() => SelectedWatchListObject),
                    new { SelectedWatchListObject });
            }
        }


        /// <summary>
        /// This is the caller's own instance, so committed changes are visible to the caller after
        /// the dialog closes.
        /// </summary>
        public TradesFilterModel TradesFilterModel => _tradesFilterModel;
    }
}
