/*
 * Drives the page for creating a new data feed. Choosing a plug-in from the manager's list
 * replaces DataFeedSettings with a fresh settings object built for that plug-in's type. A
 * dependency tree makes the enabled-state properties follow that selection. AddDataFeed needs both
 * a plug-in and a market and runs the settings validator; only then does it ask the data feed
 * manager to add the feed and close the view. No edit transaction is opened here, so cancelling
 * just closes the page.
 */
using GalaSoft.MvvmLight.CommandWpf;
using PortfolioManager.Controller;
using PortfolioManager.DataFeed.Core.Plugin;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DataFeed.Core.Plugin.Setting;
using PortfolioManager.Presenter.DataFeed.Common;
using PortfolioManager.Validation.Validator.DataFeed.Setting;
using System;
using System.Windows.Input;

namespace PortfolioManager.Presenter.DataFeed
{
    public partial class NewDataFeedPresenter : PortfolioViewModelBase<IObjectSettingsPageView>, IDataFeedPresenter
    {
        private readonly DataFeedManager2 _dataFeedController;
        /// <summary>
        /// Null until the user picks a plug-in; the enabled-state properties and EditPluginSettings
        /// all depend on it.
        /// </summary>
        private DataFeedPluginInfo _selectedDataFeedPluginInfo;
        private readonly SortableBindingList<MarketObject> _marketObjects;
        /// <summary>
        /// Stays null until a plug-in is chosen, and is replaced with new settings each time the
        /// chosen plug-in changes.
        /// </summary>
        private IDataFeedSettings _dataFeedSettings;
        private MarketObject _marketObject;
        private readonly ICommand _saveCommand;
        private readonly ICommand _cancelCommand;
        private readonly ICommand _editPluginSettingsCommand;

        public NewDataFeedPresenter(IObjectSettingsPageView view,
            ViewContext2 portfolioManagerState,
            DataFeedManager2 dataFeedController)
            : base(view, portfolioManagerState, dataFeedController.GetUnitOfWorkProvider(), false)
        {
            _dataFeedController = dataFeedController;
            _marketObjects = Session.GetMarketObjectCache().GetAllMarkets().DatabaseModelObjectCollection;

            // Wires plug-in selection to settings creation; until a plug-in is selected,
            // DataFeedSettings remains null.
            InitializeSelectedDataFeedPluginInfoChanged();

            DataFeedLinker.LinkPresenter(GetPropertyChangedLinks(), this);

            _saveCommand = new RelayCommand(AddDataFeed);
            _cancelCommand = new RelayCommand(() => GetModel().Close());
            _editPluginSettingsCommand = new RelayCommand(EditPluginSettings);
        }

        public ObservableList<DataFeedPluginInfo> DataFeedPluginInfos
        {
            get
            {
                return _dataFeedController.DataFeedPluginInfos;
            }
        }

        public DataFeedPluginInfo SelectedDataFeedPluginInfo
        {
            get
            {
                return _selectedDataFeedPluginInfo;
            }
            set
            {
                SetProperty(ref _selectedDataFeedPluginInfo, value, GetMemberPath_SelectedDataFeedPluginInfo, new { SelectedDataFeedPluginInfo });
            }
        }

        public bool IsMaxThreadsEnabled
        {
            get
            {
                // MapOrDefault yields false while no plug-in is selected, so the field stays
                // disabled instead of failing on null. Otherwise it is true only for Standard
                // execution mode.
                return FunctionalExtensions.MapOrDefault(SelectedDataFeedPluginInfo, p => p.DataFeedPluginType == ExecutionMode.Standard, false);
            }
        }

        public bool IsUpdateIntervalEnabled
        {
            get
            {
                // Handles null like IsMaxThreadsEnabled: false with no plug-in, otherwise true
                // only for intraday data.
                return FunctionalExtensions.MapOrDefault(SelectedDataFeedPluginInfo, p => p.DataFeedDataType == DataFeedDataType.Intraday, false);
            }
        }

        public bool IsDataFeedPluginInfoSelected
        {
            get
            {
                return SelectedDataFeedPluginInfo != null;
            }
        }

        public SortableBindingList<MarketObject> MarketObjects
        {
            get
            {
                return _marketObjects;
            }
        }

        public IDataFeedSettings DataFeedSettings
        {
            get
            {
                return _dataFeedSettings;
            }
            set
            {
                SetProperty(ref _dataFeedSettings, value, GetMemberPath_DataFeedSettings, new { DataFeedSettings });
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

        /// <summary>
        /// These computed properties have no setters. Registering SelectedDataFeedPluginInfo as
        /// their source lets the base class raise change notifications for all three whenever the
        /// selection changes. A new property derived from the selection needs its own entry here,
        /// or bound controls will not update.
        /// </summary>
        public override void InitializePropertyDependencyTree(PropertyDependencyTree<string, string> propertyDependencyTree)
        {
            base.InitializePropertyDependencyTree(propertyDependencyTree);

            AddPropertyDependency(propertyDependencyTree, () => IsMaxThreadsEnabled, () => SelectedDataFeedPluginInfo);
            AddPropertyDependency(propertyDependencyTree, () => IsDataFeedPluginInfoSelected, () => SelectedDataFeedPluginInfo);
            AddPropertyDependency(propertyDependencyTree, () => IsUpdateIntervalEnabled, () => SelectedDataFeedPluginInfo);
        }

        private void InitializeSelectedDataFeedPluginInfoChanged()
        {
            // Each change of the selected plug-in builds a new settings object from the plug-in's
            // type, which drops values entered for the previous plug-in. The action reads
            // SelectedDataFeedPluginInfo.Type, so it needs a selected plug-in, which is what
            // IsDataFeedPluginInfoSelected reports.
            GetPropertyChangedLinks().WatchShallow(this, presenter => presenter.SelectedDataFeedPluginInfo,
                () => IsDataFeedPluginInfoSelected, () =>
                {
                    DataFeedSettings = PluginReflection.CreateSettings(SelectedDataFeedPluginInfo.Type);
                });
        }

        private void AddDataFeed()
        {
            // The && short-circuits: without a plug-in the market is not checked. The settings
            // validator runs only when both records pass.
            if (ValidationHelper.ValidateRecord(GetModel().GetSelectionState(), SelectedDataFeedPluginInfo)
                && ValidationHelper.ValidateRecord(GetModel().GetSelectionState(), SelectedMarketObject))
            {
                var validationResult = new DataFeedSettingsValidator(DataFeedSettings);
                if (!validationResult.Errors.HasErrors)
                {
                    // The manager receives the plug-in and the settings; the page closes only
                    // after this call returns.
                    _dataFeedController.AddDataFeed(SelectedDataFeedPluginInfo, DataFeedSettings);
                    GetModel().Close();
                }
                else
                {
                    // Validation errors leave the page open, so the entered settings remain for
                    // correction.
                    ValidationHelper.ShowErrors(GetModel().GetSelectionState(), validationResult.Errors);
                }
            }
        }

        private void EditPluginSettings()
        {
            // Checking the plug-in first guards the DataFeedSettings reads below, which stay null
            // until a plug-in has been chosen.
            var canEditPluginSettings = ValidationHelper.ValidateRecord(GetModel().GetSelectionState(), SelectedDataFeedPluginInfo);
            if (canEditPluginSettings)
            {
                if (DataFeedSettings.PluginSettingsType == CustomizationKind.Simple)
                {
                    GetModel().ShowObjectSettingsDialog(DataFeedSettings.SimplePluginSettings);
                }
                else if (DataFeedSettings.PluginSettingsType == CustomizationKind.Custom)
                {
                    // Custom settings start from the plug-in defaults only when none have been
                    // entered yet, so values from an earlier session of this editor are kept.
                    if (string.IsNullOrEmpty(DataFeedSettings.CustomPluginSettings.Settings))
                    {
                        DataFeedSettings.CustomPluginSettings.Settings = DataFeedSettings.CustomPluginSettings.DefaultSettings;
                    }
                    GetModel().ShowPluginSettingsDialog(DataFeedSettings.CustomPluginSettings);
                }
                else
                {
                    // Only Simple and Custom have dialogs; any other kind is reported as an
                    // invalid enum value.
                    throw new InvalidEnumException(DataFeedSettings.PluginSettingsType, StringResolver.GetString(-997539589));
                }
            }
        }

        /// <summary>
        /// Like the other member-path helpers, supplies the property name to SetProperty from an
        /// expression.
        /// </summary>
        private string GetMemberPath_SelectedDataFeedPluginInfo()
        {
            return this.GetPropertyName(() => SelectedDataFeedPluginInfo);
        }

        private string GetMemberPath_DataFeedSettings()
        {
            return this.GetPropertyName(() => DataFeedSettings);
        }

        private string GetMemberPath_SelectedMarketObject()
        {
            return this.GetPropertyName(() => SelectedMarketObject);
        }
    }
}
