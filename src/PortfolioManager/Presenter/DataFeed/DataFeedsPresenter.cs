/*
 * Presents the session's active data feeds with commands to add, edit, remove and reorder them
 * through the session's data feed manager. Unlike the other two presenters, no command here
 * commits a unit of work; each change goes straight to the manager or to a window opened by the
 * view. Every command except New first validates SelectedActiveDataFeed against the view's
 * selection state, and delete also asks for confirmation.
 */
using PortfolioManager.Controller;
using System.Linq.Expressions;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using PortfolioManager.DatabaseModel;

namespace PortfolioManager.Presenter.DataFeed
{
    public class DataFeedsPresenter : PortfolioViewModelBase<IJournalView>
    {
        /// <summary>
        /// Backing field for the selected feed; null until the view sets it, and each command
        /// except New checks it through ValidationHelper.
        /// </summary>
        ActiveDataFeed _selectedActiveDataFeed;
        private readonly ICommand _newDataFeedCommand;
        private readonly ICommand _editDataFeedCommand;
        private readonly ICommand _deleteDataFeedCommand;
        private readonly ICommand _increaseDataFeedPriorityCommand;
        private readonly ICommand _decreaseDataFeedPriorityCommand;

        public DataFeedsPresenter(IJournalView view, ViewContext2 portfolioManagerState)
            : base(view, portfolioManagerState, false, false)
        {
            _newDataFeedCommand = new RelayCommand(NewDataFeedCommandImplementation);
            _editDataFeedCommand = new RelayCommand(EditDataFeedCommandImplementation);
            _deleteDataFeedCommand = new RelayCommand(DeleteDataFeedCommandImplementation);
            // Reordering is delegated to MoveFeedUp and MoveFeedDown; the presenter keeps no order
            // of its own, which lives in the manager's ActiveDataFeeds list.
            _increaseDataFeedPriorityCommand = new RelayCommand(() =>
            {
                if (ValidationHelper.ValidateRecord(GetModel().GetSelectionState(), SelectedActiveDataFeed))
                {
                    Session.GetDataFeedManager().MoveFeedUp(SelectedActiveDataFeed);
                }
            });
            _decreaseDataFeedPriorityCommand = new RelayCommand(() =>
            {
                if (ValidationHelper.ValidateRecord(GetModel().GetSelectionState(), SelectedActiveDataFeed))
                {
                    Session.GetDataFeedManager().MoveFeedDown(SelectedActiveDataFeed);
                }
            });
        }
        public ActiveDataFeed SelectedActiveDataFeed
        {
            get { return _selectedActiveDataFeed; }
            // The previous selection is wrapped in an ActiveDataFeedHolder, not the ValueHolder
            // the other presenters use, before SetProperty stores the new value.
            set { SetProperty(ref _selectedActiveDataFeed, value, PropertyOfSelectedActiveDataFeed, new ActiveDataFeedHolder<ActiveDataFeed>(SelectedActiveDataFeed)); }
        }
        public ObservableList<ActiveDataFeed> ActiveDataFeeds
        {
            get
            {
                // Returns the manager's own list on every get, so the view binds directly to that
                // ObservableList.
                return Session.GetDataFeedManager().ActiveDataFeeds;
            }
        }
        public ICommand NewDataFeedCommand { get { return _newDataFeedCommand; } }
        public ICommand EditDataFeedCommand { get { return _editDataFeedCommand; } }
        public ICommand DeleteDataFeedCommand { get { return _deleteDataFeedCommand; } }
        public ICommand IncreaseDataFeedPriorityCommand { get { return _increaseDataFeedPriorityCommand; } }
        public ICommand DecreaseDataFeedPriorityCommand { get { return _decreaseDataFeedPriorityCommand; } }

        void NewDataFeedCommandImplementation()
        {
            // New needs no selection: the window receives the manager itself rather than a feed.
            GetModel().ShowDataFeedWindow(PortfolioManagerState, Session.GetDataFeedManager());
        }
        void EditDataFeedCommandImplementation()
        {
            if (ValidationHelper.ValidateRecord(GetModel().GetSelectionState(), SelectedActiveDataFeed))
            {
                GetModel().ShowActiveFeedWindow(PortfolioManagerState, Session.GetDataFeedManager(), SelectedActiveDataFeed);
            }
        }
        void DeleteDataFeedCommandImplementation()
        {
            // && short-circuits, so confirmation is requested only for a selection that passed
            // validation, and removal happens only after both succeed.
            if (ValidationHelper.ValidateRecord(GetModel().GetSelectionState(), SelectedActiveDataFeed) && ValidationHelper.ConfirmAction(GetModel().GetSelectionState()))
            {
                Session.GetDataFeedManager().RemoveDataFeed(SelectedActiveDataFeed);
            }
        }

        /// <summary>
        /// Gives SetProperty the property name through a lambda passed to GetPropertyName rather
        /// than a string literal.
        /// </summary>
        string PropertyOfSelectedActiveDataFeed()
        {
            return GetPropertyName(() => SelectedActiveDataFeed);
        }
    }
}
