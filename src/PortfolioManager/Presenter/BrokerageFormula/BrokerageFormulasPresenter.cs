/*
 * Drives the brokerage formula list screen: the view binds to the session's formula collection and
 * to a selected formula, and each command acts on that selection. Most commands first check the
 * selection with ValidationHelper against the model's selection state and do nothing further if
 * the check fails. The commands that change data end by committing changes, while setup parameters
 * and export only open a window or write a file. Dialogs, file pickers and messages all go through
 * the model returned by GetModel.
 */
using GalaSoft.MvvmLight.CommandWpf;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;

namespace PortfolioManager.Presenter.BrokerageFormula
{
    /// <summary>
    /// Screen for brokerage fee formulas. Every change goes through the session's default unit of
    /// work and then commits that session.
    /// </summary>
    public class BrokerageFormulasPresenter : PortfolioViewModelBase<IBrokerageFormulaView>
    {
        /// <summary>
        /// Set by the view binding; each command that acts on one formula reads it at the moment it
        /// runs, not when the command was created.
        /// </summary>
        private BrokerageFormulaObject selectedBrokerageFormulaObject;
        private readonly ICommand setupParameterCommand;
        private readonly ICommand newBrokerageFormulaCommand;
        private readonly ICommand editBrokerageFormulaCommand;
        private readonly ICommand deleteBrokerageFormulaCommand;
        private readonly ICommand makeDefaultCommand;
        private readonly ICommand clearDefaultCommand;
        private readonly ICommand importBrokerageFormulaCommand;
        private readonly ICommand exportBrokerageFormulaCommand;

        public BrokerageFormulasPresenter(IBrokerageFormulaView view, ViewContext2 portfolioManagerState)
            : base(view, portfolioManagerState, false, true)
        {
            // Each command is created once here and exposed through a read-only property, so the
            // view binds to the same instances for the presenter's lifetime.
            this.setupParameterCommand = new RelayCommand(SetupParameters);
            this.newBrokerageFormulaCommand = new RelayCommand(() =>
            {
                // Creates the new formula before the editor opens, so the session is committed
                // even if the editor is dismissed.
                IModelHolder<BrokerageFormulaObject> brokerageFormulaHolder = this.Session.GetBrokerageFormulaQueries().GetFormulaObjectSet();
                this.GetModel().ShowNewBrokerageFormulaWindow(this.PortfolioManagerState, brokerageFormulaHolder);
                this.Session.GetBrokerageFormulaQueries().GetUnitOfWorkProvider().CommitChanges();
            });
            this.editBrokerageFormulaCommand = new RelayCommand(this.EditSelectedBrokerageFormula);
            this.deleteBrokerageFormulaCommand = new RelayCommand(DeleteBrokerageFormula);
            this.makeDefaultCommand = new RelayCommand(() =>
            {
                // Setting the default is skipped when the selection is already the user's default,
                // so nothing is committed for a no-op.
                if (ValidationHelper.ValidateRecord(this.GetModel().GetSelectionState(), this.SelectedBrokerageFormulaObject) &&
                    !this.SelectedBrokerageFormulaObject.IsDefaultForCurrentUser)
                {
                    // Reached only when validation passed and the formula is not yet the default;
                    // because of the && order, IsDefaultForCurrentUser is never read after a
                    // failed validation.
                    UserManager.SetDefaultBrokerageFormula(this.Session.UserObject, this.SelectedBrokerageFormulaObject);
                    this.Session.GetBrokerageFormulaQueries().GetUnitOfWorkProvider().CommitChanges();
                }                
            });
            this.clearDefaultCommand = new RelayCommand(ClearDefault);
            this.importBrokerageFormulaCommand = new RelayCommand(ImportBrokerageFormula);
            this.exportBrokerageFormulaCommand = new RelayCommand(() =>
            {
                // Export commits nothing, since it only reads the formula and writes text to disk.
                if (ValidationHelper.ValidateRecord(this.GetModel().GetSelectionState(), this.SelectedBrokerageFormulaObject))
                {
                    String exportBrokerageFormula = BrokerageFormulaXml.ExportBrokerageFormula(this.Session, this.SelectedBrokerageFormulaObject);
                    // The suggested name is the formula name plus a resource string; the dialog's
                    // out parameter fileName, which differs only in case, carries the path the
                    // user actually chose.
                    String filename = this.SelectedBrokerageFormulaObject.Name + StringResolver.GetString(-997543971);

                    if (this.GetModel().ShowSaveFileDialog(StringResolver.GetString(-997544006), filename, out String fileName))
                    {
                        // WriteAllText replaces any existing file at that path; nothing is written
                        // if the dialog is cancelled.
                        File.WriteAllText(fileName, exportBrokerageFormula);
                    }
                }
            });
        }

        public SortableBindingList<BrokerageFormulaObject> BrokerageFormulaObjects
        {
            // Not cached: each read asks the session's queries for the list, so the view sees the
            // collection the session currently holds.
            get { return this.Session.GetBrokerageFormulaQueries().GetFormulaList().DatabaseModelObjectCollection; }
        }

        public BrokerageFormulaObject SelectedBrokerageFormulaObject
        {
            get { return this.selectedBrokerageFormulaObject; }
            set { SetProperty(ref this.selectedBrokerageFormulaObject, value, () => this.GetPropertyName(() => this.SelectedBrokerageFormulaObject), new { this.SelectedBrokerageFormulaObject }); }
        }
               

        public ICommand SetupParameterCommand
        {
            get { return this.setupParameterCommand; }
        }

        public ICommand NewBrokerageFormulaCommand
        {
            get { return this.newBrokerageFormulaCommand; }
        }

        public ICommand EditBrokerageFormulaCommand
        {
            get { return this.editBrokerageFormulaCommand; }
        }

        public ICommand DeleteBrokerageFormulaCommand
        {
            get { return this.deleteBrokerageFormulaCommand; }
        }

        public ICommand MakeDefaultCommand
        {
            get { return this.makeDefaultCommand; }
        }

        public ICommand ClearDefaultCommand
        {
            get { return this.clearDefaultCommand; }
        }

        public ICommand ImportBrokerageFormulaCommand
        {
            get { return this.importBrokerageFormulaCommand; }
        }

        public ICommand ExportBrokerageFormulaCommand
        {
            get { return this.exportBrokerageFormulaCommand; }
        }

        private void DeleteBrokerageFormula()
        {
            // && short-circuits, so the confirmation prompt appears only when a formula is
            // selected, and both checks must pass before anything is changed.
            if (ValidationHelper.ValidateRecord(this.GetModel().GetSelectionState(), this.SelectedBrokerageFormulaObject) &&
                ValidationHelper.ConfirmAction(this.GetModel().GetSelectionState()))
            {
                // The change-log writer is created for the user and the formula list before
                // DeleteItem runs on that same list, and the commit comes last.
                BrokerageFormulaQueries.CreateChangeLogWriter(this.Session.UserObject, this.Session.GetBrokerageFormulaQueries().GetFormulaList());
                this.Session.GetBrokerageFormulaQueries().GetFormulaList().DeleteItem(this.SelectedBrokerageFormulaObject);
                this.Session.GetBrokerageFormulaQueries().GetUnitOfWorkProvider().CommitChanges();
            }
        }

        /// <summary>
        /// Edits a copy created by the unit of work and commits the session after the
        /// editor returns, whether or not anything changed.
        /// </summary>
        private void EditSelectedBrokerageFormula()
        {
            if (ValidationHelper.ValidateRecord(this.GetModel().GetSelectionState(), this.SelectedBrokerageFormulaObject))
            {
                IModelCollection<BrokerageFormulaObject, BrokerageFormulaObject> editableBrokerageFormula = this.Session.GetBrokerageFormulaQueries().GetNestedFormulaCollection(this.SelectedBrokerageFormulaObject);
                this.GetModel().ShowEditBrokerageFormulaWindow(this.PortfolioManagerState, editableBrokerageFormula);
                this.Session.GetBrokerageFormulaQueries().GetUnitOfWorkProvider().CommitChanges();
            }
        }

        private void ClearDefault()
        {
            // Unlike the make-default command, this needs no selection and makes no check, so the
            // clear and the commit run every time it fires.
            UserManager.ClearDefaultBrokerage(this.Session.UserObject);
            this.Session.GetBrokerageFormulaQueries().GetUnitOfWorkProvider().CommitChanges();
        }

        private void SetupParameters()
        {
            if (ValidationHelper.ValidateRecord(this.GetModel().GetSelectionState(), this.SelectedBrokerageFormulaObject))
            {
                // Passes only the formula's typed ID, not the object, and commits nothing here.
                this.GetModel().ShowSetupParametersWindow(this.PortfolioManagerState, this.SelectedBrokerageFormulaObject.TypeSafeBrokerageFormulaObjectID);
            }
        }

        private void ImportBrokerageFormula()
        {
            // Nothing happens if the dialog is cancelled; an exception from reading the chosen
            // file propagates before any import or commit.
            if (this.GetModel().ShowOpenFileDialog(StringResolver.GetString(-997544187), out String fileName))
            {
                String importBrokerageFormulaString = File.ReadAllText(fileName);
                // Dispatch is given two handlers: the first receives Errors and shows them only if
                // HasErrors is set, and the second receives outcomes and shows messages only when
                // at least one exists.
                BrokerageFormulaXml.ImportBrokerageFormula(this.PortfolioManagerState.GetUserKey(), importBrokerageFormulaString)
                    .Dispatch(
                        (Errors errors) =>
                        {
                            // An Errors result with nothing in it opens no window, but the commit
                            // below still runs.
                            if (errors.HasErrors)
                            {
                                this.GetModel().ShowErrors(errors);
                            }
                        },
                        (IEnumerable<OperationOutcome> outcomes) =>
                        {
                            if (outcomes.Any())
                            {
                                this.GetModel().ShowMessages(outcomes);
                            }
                        });

                // Commits after either branch of Dispatch, even when the import returned errors, so
                // any pending unit-of-work changes are saved as well.
                this.Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
            }
        }
    }
}
