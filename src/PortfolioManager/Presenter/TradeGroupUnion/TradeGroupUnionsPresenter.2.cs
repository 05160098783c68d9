/*
 * Backs a list of trade group unions for an ITradeGroupView view. It exposes the catalog's union
 * collection for binding, tracks the selected union, and offers new, edit and delete commands.
 * Each command works through the session's trade group union catalog and finishes by committing
 * the catalog's unit of work. Edit and delete need SelectedTradeGroupUnionObject to have been set
 * by the view.
 */
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using PortfolioManager.DatabaseModel;

namespace PortfolioManager.Presenter.TradeGroupUnion
{
    public class TradeGroupUnionsPresenter : PortfolioViewModelBase<ITradeGroupView>
    {
        TradeGroupUnionObject _SelectedTradeGroupUnionObject;
        readonly ICommand _NewCommand;
        readonly ICommand _EditCommand;
        readonly ICommand _DeleteCommand;

        public TradeGroupUnionsPresenter(ITradeGroupView view, ViewContext2 portfolioManagerState) : base(view, portfolioManagerState, false, true)
        {
            // Gives the catalog's union object set to the new-union window and commits once that
            // call returns; nothing checks the window's outcome first.
            _NewCommand = new RelayCommand(() =>
            {
                IModelHolder<TradeGroupUnionObject> tuoSynchronizer = Session.GetTradeGroupUnionCatalog().GetUnionObjectSet();
                GetModel().ShowNewTradeGroupUnion(PortfolioManagerState, tuoSynchronizer);
                Session.GetTradeGroupUnionCatalog().GetUnitOfWorkProvider().CommitChanges();
            });

            _EditCommand = new RelayCommand(() =>
            {
                // The nested union collection, the edit window and the commit happen only when
                // ValidateRecord returns true for the selection state and selected union.
                if (ValidationHelper.ValidateRecord(GetModel().GetSelectionState(), SelectedTradeGroupUnionObject))
                {
                    IModelCollection<TradeGroupUnionObject, TradeGroupUnionObject> tuoSynchronizer = Session.GetTradeGroupUnionCatalog().GetNestedUnionCollection(SelectedTradeGroupUnionObject);
                    GetModel().ShowEditTradeGroupUnion(PortfolioManagerState, tuoSynchronizer);
                    Session.GetTradeGroupUnionCatalog().GetUnitOfWorkProvider().CommitChanges();
                }
            });

            _DeleteCommand = new RelayCommand(() =>
            {
                // && short-circuits, so confirmation is requested only after validation passes;
                // failing either step leaves the catalog unchanged.
                if (ValidationHelper.ValidateRecord(GetModel().GetSelectionState(), SelectedTradeGroupUnionObject) && ValidationHelper.ConfirmAction(GetModel().GetSelectionState()))
                {
                    // The change-log writer is created for the session user over the GetAllUnions
                    // collection before DeleteItem removes the union from it and the commit
                    // persists that.
                    TradeGroupUnionCatalog.CreateChangeLogWriter(Session.UserObject, Session.GetTradeGroupUnionCatalog().GetAllUnions());
                    Session.GetTradeGroupUnionCatalog().GetAllUnions().DeleteItem(SelectedTradeGroupUnionObject);
                    Session.GetTradeGroupUnionCatalog().GetUnitOfWorkProvider().CommitChanges();
                }
            });
        }

        public SortableBindingList<TradeGroupUnionObject> TradeGroupUnionObjects
        {
            // Read from the catalog on every get rather than stored.
            get
            {
                SortableBindingList<TradeGroupUnionObject> tradeGroupUnionObjects = Session.GetTradeGroupUnionCatalog().GetAllUnions().DatabaseModelObjectCollection;
                return tradeGroupUnionObjects;
            }
        }

        public TradeGroupUnionObject SelectedTradeGroupUnionObject
        {
            get { return _SelectedTradeGroupUnionObject; }
            set
            {
                // Stores the union that the edit and delete commands use.
                SetProperty(ref _SelectedTradeGroupUnionObject, value, () => PropertyName(() => SelectedTradeGroupUnionObject), new { SelectedTradeGroupUnionObject });
            }
        }

        public ICommand NewTradeGroupUnionCommand { get { return _NewCommand; } }
        public ICommand EditTradeGroupUnionCommand { get { return _EditCommand; } }
        public ICommand DeleteTradeGroupUnionCommand { get { return _DeleteCommand; } }
    }
}
