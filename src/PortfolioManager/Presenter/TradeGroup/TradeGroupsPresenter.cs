/*
 * Backs a list of trade groups for an ITradeGroupView2 view. It exposes the repository's group
 * collection for binding, keeps the selected group and offers new, edit and delete commands. Every
 * command goes through the session's trade group repository and ends by committing its unit of
 * work. Edit and delete depend on SelectedTradeGroupObject having been set by the view.
 */
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using PortfolioManager.DatabaseModel;

namespace PortfolioManager.Presenter.TradeGroup
{
    public class TradeGroupsPresenter : PortfolioViewModelBase<ITradeGroupView2>
    {
        TradeGroupObject _SelectedTradeGroupObject;
        readonly ICommand _NewCommand;
        readonly ICommand _EditCommand;
        readonly ICommand _DeleteCommand;

        public TradeGroupsPresenter(ITradeGroupView2 view, ViewContext2 portfolioManagerState) : base(view, portfolioManagerState, false, true)
        {
            // Hands the repository's object set to the new-group window and commits once that call
            // returns, without checking what the window did.
            _NewCommand = new RelayCommand(() =>
            {
                IModelHolder<TradeGroupObject> tradeGroupHolder = Session.GetTradeGroupRepository().GetTradeGroupObjectSet();
                GetModel().ShowNewTradeGroupWindow(PortfolioManagerState, tradeGroupHolder);
                Session.GetTradeGroupRepository().GetUnitOfWorkProvider().CommitChanges();
            });

            _EditCommand = new RelayCommand(() =>
            {
                // Only a selection that passes ValidateRecord gets a nested collection, the edit
                // window and a commit; otherwise nothing happens.
                if (ValidationHelper.ValidateRecord(GetModel().GetSelectionState(), SelectedTradeGroupObject))
                {
                    IModelCollection<TradeGroupObject, TradeGroupObject> editableTradeGroup = Session.GetTradeGroupRepository().GetNestedTradeGroupCollection(SelectedTradeGroupObject);
                    GetModel().ShowEditTradeGroupWindow(PortfolioManagerState, editableTradeGroup);
                    Session.GetTradeGroupRepository().GetUnitOfWorkProvider().CommitChanges();
                }
            });

            _DeleteCommand = new RelayCommand(() =>
            {
                // Because && short-circuits, the user is asked to confirm only when the selection
                // is valid.
                if (ValidationHelper.ValidateRecord(GetModel().GetSelectionState(), SelectedTradeGroupObject) && ValidationHelper.ConfirmAction(GetModel().GetSelectionState()))
                {
                    // Sets up the change-log writer for the session user on the groups collection
                    // before DeleteItem removes the selected group; the commit then persists the
                    // removal.
                    TradeGroupRepository.CreateChangeLogWriter(Session.UserObject, Session.GetTradeGroupRepository().GetGroups());
                    Session.GetTradeGroupRepository().GetGroups().DeleteItem(SelectedTradeGroupObject);
                    Session.GetTradeGroupRepository().GetUnitOfWorkProvider().CommitChanges();
                }
            });
        }

        public SortableBindingList<TradeGroupObject> TradeGroupObjects
        {
            // Read from the repository each time, not cached.
            get
            {
                SortableBindingList<TradeGroupObject> tradeGroupObjects = Session.GetTradeGroupRepository().GetGroups().DatabaseModelObjectCollection;
                return tradeGroupObjects;
            }
        }

        public TradeGroupObject SelectedTradeGroupObject
        {
            get { return _SelectedTradeGroupObject; }
            set
            {
                // Holds the group that the edit and delete commands act on.
                SetProperty(ref _SelectedTradeGroupObject, value, () => GetPropertyName(() => SelectedTradeGroupObject), new { SelectedTradeGroupObject });
            }
        }

        public ICommand NewTradeGroupCommand { get { return _NewCommand; } }
        public ICommand EditTradeGroupCommand { get { return _EditCommand; } }
        public ICommand DeleteTradeGroupCommand { get { return _DeleteCommand; } }
    }
}
