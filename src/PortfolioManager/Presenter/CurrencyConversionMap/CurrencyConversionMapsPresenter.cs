/*
 * Backs a list of currency conversion maps with bound commands to create, edit, delete and set
 * parameters on a map. The list comes from the session's conversion map provider, and each window
 * is opened through the view returned by GetModel(). Create, edit and delete each end by
 * committing the provider's unit of work after the window call or removal returns; setting
 * parameters does not commit. Edit, delete and parameter setup first validate
 * SelectedCurrencyConversionMapObject against the view's selection state, and delete also asks for
 * confirmation.
 */
using GalaSoft.MvvmLight.CommandWpf;
using PortfolioManager.DatabaseModel;
using System.Linq.Expressions;
using System.Windows.Input;

namespace PortfolioManager.Presenter.CurrencyConversionMap
{
    public class CurrencyConversionMapsPresenter : PortfolioViewModelBase<IConversionMapLoader>
    {
        /// <summary>
        /// Backing field for the selection set by the view; it stays null until the view assigns
        /// it, and every command except New validates it before use.
        /// </summary>
        CurrencyConversionMapObject _selectedCurrencyConversionMapObject;
        private readonly ICommand _newCurrencyConversionMapCommand;
        private readonly ICommand _editCurrencyConversionMapCommand;
        private readonly ICommand _deleteCurrencyConversionMapCommand;
        private readonly ICommand _setupParametersCommand;

        /// <summary>
        /// All four commands are built once here; the fields are readonly, so the property getters
        /// always hand the view the same command instances.
        /// </summary>
        public CurrencyConversionMapsPresenter(IConversionMapLoader view, ViewContext2 portfolioManagerState)
            : base(view, portfolioManagerState, false, true)
        {
            _newCurrencyConversionMapCommand = new RelayCommand(NewCurrencyConversionMapCommandImplementation);
            _editCurrencyConversionMapCommand = new RelayCommand(() =>
            {
                // Editing goes ahead only when the selection state validates the selected map. The
                // map is queried from the provider before the setup screen opens, and the session is
                // committed afterwards.
                if (ValidationHelper.ValidateRecord(GetModel().GetSelectionState(), SelectedCurrencyConversionMapObject))
                {
                    GetModel().ShowEditCurrencyConversionMapWindow(PortfolioManagerState, Session.GetCurrencyConversionMapProvider().GetNestedMapCollection(SelectedCurrencyConversionMapObject));
                    Session.GetCurrencyConversionMapProvider().GetUnitOfWorkProvider().CommitChanges();
                }
            });
            _deleteCurrencyConversionMapCommand = new RelayCommand(() =>
            {
                // Both checks read the same selection state; && short-circuits, so no confirmation
                // is asked for when validation fails.
                if (ValidationHelper.ValidateRecord(GetModel().GetSelectionState(), SelectedCurrencyConversionMapObject) && ValidationHelper.ConfirmAction(GetModel().GetSelectionState()))
                {
                    // The change log writer is created for the current user and the maps
                    // collection before DeleteItem runs, so it exists before the collection
                    // changes.
                    CurrencyConversionMapProvider.CreateChangeLogWriter(Session.UserObject, Session.GetCurrencyConversionMapProvider().GetMaps());
                    Session.GetCurrencyConversionMapProvider().GetMaps().DeleteItem(SelectedCurrencyConversionMapObject);
                    Session.GetCurrencyConversionMapProvider().GetUnitOfWorkProvider().CommitChanges();
                }
            });
            _setupParametersCommand = new RelayCommand(SetupParametersCommandImplementation);

        }
        /// <summary>
        /// The provider's collection is fetched on every get rather than cached, so the view binds
        /// to whatever collection the provider returns at that moment.
        /// </summary>
        public SortableBindingList<CurrencyConversionMapObject> CurrencyConversionMapObjects
        {
            get
            {
                return Session.GetCurrencyConversionMapProvider().GetMaps().DatabaseModelObjectCollection;
            }
        }
        public CurrencyConversionMapObject SelectedCurrencyConversionMapObject
        {
            get
            {
                return _selectedCurrencyConversionMapObject;
            }
            set
            {
                // The ValueHolder argument is evaluated before SetProperty assigns the field, so
                // it wraps the previous selection, not the new value; the name comes from the
                // delegate below.
                SetProperty(ref _selectedCurrencyConversionMapObject, value, PropertyOfSelectedCurrencyConversionMapObject, new ValueHolder<CurrencyConversionMapObject>(SelectedCurrencyConversionMapObject));
            }
        }
        public ICommand NewCurrencyConversionMapCommand
        {
            get
            {
                return _newCurrencyConversionMapCommand;
            }
        }
        public ICommand EditCurrencyConversionMapCommand
        {
            get
            {
                return _editCurrencyConversionMapCommand;
            }
        }
        public ICommand DeleteCurrencyConversionMapCommand
        {
            get
            {
                return _deleteCurrencyConversionMapCommand;
            }
        }
        public ICommand SetupParametersCommand
        {
            get
            {
                return _setupParametersCommand;
            }
        }

        private void NewCurrencyConversionMapCommandImplementation()
        {
            // New needs no selection: the provider supplies the object set that the window works
            // on, and the commit runs once the window call returns.
            var newCurrencyConversionMapObject = Session.GetCurrencyConversionMapProvider().GetMapObjectSet();
            GetModel().ShowNewCurrencyConversionMapWindow(PortfolioManagerState, newCurrencyConversionMapObject);
            Session.GetCurrencyConversionMapProvider().GetUnitOfWorkProvider().CommitChanges();
        }

        private void SetupParametersCommandImplementation()
        {
            // Unlike edit, this path never commits the session after the model call.
            if (ValidationHelper.ValidateRecord(GetModel().GetSelectionState(), SelectedCurrencyConversionMapObject))
            {
                GetModel().ShowSetupParametersWindow(PortfolioManagerState, SelectedCurrencyConversionMapObject);
            }
        }

        /// <summary>
        /// Supplies SetProperty with the property name by passing a lambda to GetPropertyName
        /// instead of a string literal, so renaming the property keeps the notification name in
        /// step.
        /// </summary>
        private string PropertyOfSelectedCurrencyConversionMapObject()
        {
            return GetPropertyName(() => SelectedCurrencyConversionMapObject);
        }
    }
}
