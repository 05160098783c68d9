using System;
using System.Windows;
using System.Windows.Threading;
using PortfolioManager.DatabaseModel;

namespace Views
{
    /// <summary>
    /// The list of alert definitions, with new, edit, delete, activate, deactivate and parameter
    /// setup, over AlertsPresenter.
    /// </summary>
    public sealed partial class AlertDefinitionListWindow : WindowLauncher, IAlertView, ICollectionView, IDispatcherHost
    {
        private readonly PortfolioManager.Presenter.Alert.AlertsPresenter presenter;

        public AlertDefinitionListWindow(ViewContext2 context)
        {
            InitializeComponent();
            presenter = new PortfolioManager.Presenter.Alert.AlertsPresenter(this, context);
            DataContext = GetPresenter();
        }

        public PortfolioManager.Presenter.Alert.AlertsPresenter GetPresenter()
        {
            return presenter;
        }

        public void ShowAlertWindow(ViewContext2 context, IModelHolder<AlertObject> alerts)
        {
            DialogHelper.ShowOwnedDialog(new Func<Window>(() => new global::AlertWindow(context, alerts)), this);
        }

        public void ShowEditAlertWindow(ViewContext2 context, IModelCollection<AlertObject, AlertObject> alertSource)
        {
            DialogHelper.ShowOwnedDialog(new Func<Window>(() => new EditAlertWindow(context, alertSource)), this);
        }

        public void OpenSetupAlertParametersView(ViewContext2 context, AlertObject alert)
        {
            DialogHelper.ShowOwnedDialog(new Func<Window>(() => new ObjectEditorWindow(context, alert.TypeSafeAlertObjectID)), this);
        }

        Dispatcher IDispatcherHost.Dispatcher => Dispatcher;

        void IDispatcherHost.Close()
        {
            Close();
        }
    }
}
