/*
 * Presents the session's alerts and turns view commands into creating, editing, deleting,
 * activating, deactivating and parameter setup. All data access goes through
 * Session.GetAlertSource(). Each command that changes data ends by committing that source's
 * unit-of-work provider. Commands that act on one alert first validate SelectedAlertObject through
 * ValidationHelper and return without effect when it fails. Only delete also asks for
 * confirmation.
 */
using PortfolioManager.DatabaseModel;
using System;
using System.Linq.Expressions;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;

/// <summary>
///     Portfolio management.
/// </summary>
namespace PortfolioManager.Presenter.Alert
{
    /// <summary>
    ///     Displays alerts.
    /// </summary>
    public class AlertsPresenter : PortfolioViewModelBase<IAlertView>
    {
        /// <summary>
        /// Backing field for SelectedAlertObject. Every single-alert command reads the property
        /// when it runs rather than capturing it at construction.
        /// </summary>
        private AlertObject selectedAlertObject;

        /// <summary>
        /// New and Edit bind to private handlers, and the other four commands are inline lambdas
        /// built here.
        /// </summary>
        public AlertsPresenter(IAlertView view, ViewContext2 portfolioManagerState)
            : base(view, portfolioManagerState, false, true)
        {
            this.NewAlertCommand = new RelayCommand(this.OnNewAlertCommandExecute);
            this.EditAlertCommand = new RelayCommand(this.OnEditAlertCommandExecute);
            // Delete checks the selection and then asks for confirmation. If either fails, the
            // alert collection and the session are left untouched.
            this.DeleteAlertCommand = new RelayCommand(() =>
            {
                if (!ValidationHelper.ValidateRecord(GetModel().GetSelectionState(), this.SelectedAlertObject))
                    return;
                if (!ValidationHelper.ConfirmAction(GetModel().GetSelectionState()))
                    return;
                // The change-log writer is built over the alert collection before DeleteItem runs,
                // and the commit comes last.
                AlertSource.CreateChangeLogWriter(
                    Session.UserObject, Session.GetAlertSource().GetAlertCollection());
                Session.GetAlertSource().GetAlertCollection().DeleteItem(this.SelectedAlertObject);
                Session.GetAlertSource().GetUnitOfWorkProvider().CommitChanges();
            });
            // Activate and Deactivate are sent without checking the alert's current state, so a
            // repeated toggle still commits.
            this.ActivateAlertCommand = new RelayCommand(() =>
            {
                if (!ValidationHelper.ValidateRecord(GetModel().GetSelectionState(), this.SelectedAlertObject))
                    return;
                Session.GetAlertSource().Activate(this.SelectedAlertObject);
                Session.GetAlertSource().GetUnitOfWorkProvider().CommitChanges();
            });
            this.DeactivateAlertCommand = new RelayCommand(() =>
            {
                if (!ValidationHelper.ValidateRecord(GetModel().GetSelectionState(), this.SelectedAlertObject))
                    return;
                Session.GetAlertSource().Deactivate(this.SelectedAlertObject);
                Session.GetAlertSource().GetUnitOfWorkProvider().CommitChanges();
            });
            // Opening parameter setup changes no data here, so nothing is committed.
            this.SetupParametersCommand = new RelayCommand(() =>
            {
                if (!ValidationHelper.ValidateRecord(GetModel().GetSelectionState(), this.SelectedAlertObject))
                    return;
                GetModel().OpenSetupAlertParametersView(this.PortfolioManagerState, this.SelectedAlertObject);
            });
        }

        /// <summary>
        /// Each command property is get-only and assigned once in the constructor, so the view
        /// binds to fixed instances.
        /// </summary>
        public ICommand NewAlertCommand { get; }

        public ICommand EditAlertCommand { get; }

        public ICommand DeleteAlertCommand { get; }

        public ICommand ActivateAlertCommand { get; }

        public ICommand DeactivateAlertCommand { get; }

        public ICommand SetupParametersCommand { get; }

        /// <summary>
        /// Read from the session's alert source on each access, so this presenter holds no copy of
        /// the list.
        /// </summary>
        public SortableBindingList<AlertObject> AlertObjects
            => Session.GetAlertSource().GetAlertCollection().DatabaseModelObjectCollection;

        /// <summary>
        ///     The selected alert.
        /// </summary>
        public AlertObject SelectedAlertObject
        {
            get { return this.selectedAlertObject; }
            set
            {
                // The ValueHolder is built from the property before SetProperty assigns, so it
                // wraps the previous selection.
                this.SetProperty(ref this.selectedAlertObject, value,
                    new Func<string>(this.GetSelectedAlertObjectPropertyName),
                    new ValueHolder<AlertObject>(this.SelectedAlertObject));
            }
        }

        /// <summary>
        /// A new alert needs no selection; the commit follows the window call.
        /// </summary>
        private void OnNewAlertCommandExecute()
        {
            // The new-alert window works on the alert object set taken from the session's alert
            // source.
            var operation = Session.GetAlertSource().GetAlertObjectSet();
            GetModel().ShowAlertWindow(this.PortfolioManagerState, operation);
            Session.GetAlertSource().GetUnitOfWorkProvider().CommitChanges();
        }

        /// <summary>
        /// Editing works on the alerts selected for the chosen alert and commits the session after
        /// the window call.
        /// </summary>
        private void OnEditAlertCommandExecute()
        {
            if (!ValidationHelper.ValidateRecord(GetModel().GetSelectionState(), this.SelectedAlertObject))
                return;
            var operation = Session.GetAlertSource().GetNestedAlertCollection(this.SelectedAlertObject);
            GetModel().ShowEditAlertWindow(this.PortfolioManagerState, operation);
            Session.GetAlertSource().GetUnitOfWorkProvider().CommitChanges();
        }

        /// <summary>
        /// Supplies the property name to SetProperty through a delegate, from a lambda over the
        /// property rather than a literal.
        /// </summary>
        private string GetSelectedAlertObjectPropertyName()
        {
            return this.GetPropertyName(() => this.SelectedAlertObject);
        }
    }
}
