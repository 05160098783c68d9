/*
 * Drives the dialog for editing an existing data feed. The constructor opens an edit transaction
 * on the feed's settings with BeginEdit and looks up the feed's market in the session. The closing
 * command later ends that transaction: it commits with EndEdit if Save succeeded and rolls back
 * with CancelEdit otherwise. Save validates the chosen market and the settings, hands the feed to
 * the data feed manager and closes the view. Plug-in specific settings open in one of two dialogs,
 * depending on their customization kind.
 */
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using PortfolioManager.Controller;
using PortfolioManager.DataFeed.Core.Plugin.Setting;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DataFeed.Core.Plugin;
using PortfolioManager.Presenter.DataFeed.Common;
using PortfolioManager.Validation.Validator.DataFeed.Setting;

namespace PortfolioManager.Presenter.DataFeed
{
    public class EditDataFeedPresenter : PortfolioViewModelBase<IObjectSettingsDialogView>, IDataFeedPresenter
    {
        /// <summary>
        /// Supplies the unit-of-work provider to the base class and persists the edited feed in
        /// Save.
        /// </summary>
        private readonly DataFeedManager2 _dataFeedController;
        /// <summary>
        /// Set only after UpdateDataFeed has been called; CloseView reads it to choose between
        /// committing and rolling back the settings edit.
        /// </summary>
        private bool _dataFeedSettingsSaved;
        private readonly ActiveDataFeed _dataFeed;
        private readonly SortableBindingList<MarketObject> _marketObjects;
        private MarketObject _marketObject;
        private readonly ICommand _closingCommand;
        private readonly ICommand _saveCommand;
        private readonly ICommand _cancelCommand;
        private readonly ICommand _editPluginSettingsCommand;

        public EditDataFeedPresenter(IObjectSettingsDialogView view,
            ViewContext2 portfolioManagerState,
            DataFeedManager2 dataFeedController,
            ActiveDataFeed activeDataFeed)
            : base(view, portfolioManagerState, dataFeedController.GetUnitOfWorkProvider(), false)
        {
            _dataFeedController = dataFeedController;
            _dataFeedSettingsSaved = false;
            _dataFeed = activeDataFeed;
            // The edit begins before any binding or dialog can change the settings, so CloseView
            // can restore them if the dialog is not saved.
            ActiveDataFeed.DataFeedSettings.BeginEdit();

            _marketObjects = Session.GetMarketObjectCache().GetAllMarkets().DatabaseModelObjectCollection;
            MarketObject selectedMarketObject;
            // The stored market key must resolve to a market object in the session. If that market
            // was deleted, the presenter cannot be built, and the constructor throws instead of
            // showing an empty selection.
            if (Session.TryGetObject(ActiveDataFeed.DataFeedSettings.CommonSettings.MarketInfo.MarketKey, out selectedMarketObject))
            {
                SelectedMarketObject = selectedMarketObject;
            }
            else
            {
                throw new BusinessModelException(@"The data feed settings could not be loaded; the market was deleted.");
            }

            // Linking runs after SelectedMarketObject is set, so the initial market is already in
            // place when the property-changed links are wired.
            DataFeedLinker.LinkPresenter(GetPropertyChangedLinks(), this);

            _closingCommand = new RelayCommand(CloseView);
            _saveCommand = new RelayCommand(Save);
            // Cancel only closes the view; reverting the settings is left to CloseView, run by the
            // closing command.
            _cancelCommand = new RelayCommand(() => GetModel().Close());
            _editPluginSettingsCommand = new RelayCommand(EditPluginSettings);
        }

        public ActiveDataFeed ActiveDataFeed
        {
            get
            {
                return _dataFeed;
            }
        }

        public IDataFeedSettings DataFeedSettings
        {
            get
            {
                return ActiveDataFeed.DataFeedSettings;
            }
        }

        /// <summary>
        /// Max threads applies only to plug-ins running in Standard execution mode; any other mode
        /// disables the field.
        /// </summary>
        public bool IsMaxThreadsEnabled
        {
            get
            {
                return ActiveDataFeed.DataFeedPluginInfo.DataFeedPluginType == ExecutionMode.Standard;
            }
        }

        /// <summary>
        /// Enabled only for plug-ins delivering intraday data; for other data types the update
        /// interval stays disabled.
        /// </summary>
        public bool IsUpdateIntervalEnabled
        {
            get
            {
                return ActiveDataFeed.DataFeedPluginInfo.DataFeedDataType == DataFeedDataType.Intraday;
            }
        }

        public SortableBindingList<MarketObject> MarketObjects
        {
            get
            {
                return _marketObjects;
            }
        }

        public MarketObject SelectedMarketObject
        {
            get
            {
                return _marketObject;
            }
            set
            {
                SetProperty(ref _marketObject, value, GetMemberPath_SelectedMarketObject, new { SelectedMarketObject });
            }
        }

        public ICommand ClosingCommand
        {
            get
            {
                return _closingCommand;
            }
        }

        public ICommand SaveCommand
        {
            get
            {
                return _saveCommand;
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return _cancelCommand;
            }
        }

        public ICommand EditPluginSettingsCommand
        {
            get
            {
                return _editPluginSettingsCommand;
            }
        }

        private void Save()
        {
            // The market is checked first, and if it fails the settings validator never runs. For
            // example, a cleared market selection stops here, and nothing is saved or closed.
            if (ValidationHelper.ValidateRecord(GetModel().GetSelectionState(), SelectedMarketObject))
            {
                var validationResult = new DataFeedSettingsValidator(ActiveDataFeed.DataFeedSettings);
                if (!validationResult.Errors.HasErrors)
                {
                    _dataFeedController.UpdateDataFeed(ActiveDataFeed);
                    // The flag is set before Close, so CloseView commits the edit instead of
                    // cancelling it.
                    _dataFeedSettingsSaved = true;
                    GetModel().Close();
                }
                else
                {
                    ValidationHelper.ShowErrors(GetModel().GetSelectionState(), validationResult.Errors);
                }
            }
        }

        private void EditPluginSettings()
        {
            // Simple settings open in the generic object settings dialog and custom settings in
            // the plug-in's own dialog; any other kind throws.
            if (ActiveDataFeed.DataFeedSettings.PluginSettingsType == CustomizationKind.Simple)
            {
                GetModel().ShowObjectSettingsDialog(ActiveDataFeed.DataFeedSettings.SimplePluginSettings);
            }
            else if (ActiveDataFeed.DataFeedSettings.PluginSettingsType == CustomizationKind.Custom)
            {
                GetModel().ShowPluginSettingsDialog(ActiveDataFeed.DataFeedSettings.CustomPluginSettings);
            }
            else
            {
                throw new InvalidEnumException(ActiveDataFeed.DataFeedSettings.PluginSettingsType, StringResolver.GetString(-997539589));
            }
        }

        private void CloseView()
        {
            // Without a successful save, every change made since BeginEdit is discarded, including
            // changes from the plug-in settings dialogs.
            if (!_dataFeedSettingsSaved)
            {
                ActiveDataFeed.DataFeedSettings.CancelEdit();
            }
            else
            {
                ActiveDataFeed.DataFeedSettings.EndEdit();
            }
        }

        /// <summary>
        /// Resolves the property name from an expression, so SetProperty raises change
        /// notifications under the real property name.
        /// </summary>
        private string GetMemberPath_SelectedMarketObject()
        {
            return this.GetPropertyName(() => SelectedMarketObject);
        }
    }
}
