namespace Views {
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DevExpress.Data.Filtering;
using DevExpress.Xpf.Core;
using PortfolioManager.DatabaseModel.Formula;
using PortfolioManager.Formula.Parameter;
using PortfolioManager.UI.Window.Formula.Common;
using PortfolioManager.Util.PropertyChangedLinker;
using PortfolioManager.Validation.Validator.DatabaseModel.Formula;

    /// <summary>
    /// Formula editor (FormulaWindow.xaml) shared by the new and the edit formula windows: the
    /// formula's domain, code, includes and parameters, and a run on testing data. OK checks the
    /// formula and commits the unit of work it lives in; Cancel closes without committing.
    /// </summary>
    public partial class FormulaWindow : SessionWindowBase, IFormulaWindow
    {
        private readonly IUnitOfWorkProvider provider;
        private readonly FormulaObject formula;
        private readonly FormulaParameterCache parameters;
        private readonly IObjectRepository<IncludeObject> includes;
        private readonly PropertyChangedLinks links;
        private readonly ChangeLogWriter<FormulaObject> changeLog;

        private IncludeObject selectedIncludeObject;
        private ParameterObject selectedParameterObject;
        private BaseDomainEntry selectedBaseDomainEntry;
        private IReadOnlyList<DomainEntryBase> compatibleDomainEntries;
        private DomainEntryBase selectedCompatibleDomainEntry;
        private IReadOnlyCollection<VariableEntryBase> selectedCompatibleDomainEntryVariables;
        private VariableEntryBase selectedDomainEntryVariable;

        protected FormulaWindow(ViewContext2 context, IUnitOfWorkProvider provider, IObjectEvents<FormulaObject> formulas, FormulaObject formula)
            : base(context, provider)
        {
            this.provider = provider;
            this.formula = formula;
            parameters = new FormulaParameterCache(provider, false, formula);
            // The formula's includes; a new include is created in this unit of work, linked to it.
            includes = provider.GetObjectsByCriteria<IncludeObject>(unitOfWork => new BinaryOperator("FormulaObject.Oid", formula.Oid));
            includes.AddMapping(typeof(IncludeObject), (unitOfWork, args) => new IncludeObject(unitOfWork) { FormulaObject = formula });
            changeLog = FormulaRepository.CreateChangeLogWriter(Session.UserObject, formulas, formula, includes, parameters.GetParameters());
            links = new PropertyChangedLinks(RaisePropertyChanged);

            InitializeComponent();
            JintCodeEditorControl.Code = formula.Code;
            FormulaWindowBinder.ConfigureEditorHighlighting(JintCodeEditorControl);
            FormulaWindowBinder.BindSelectedEntries(links, this);
            // The stored key selects its base domain (none for a new formula), which loads the
            // compatible domains and their variables.
            BaseDomainEntry baseDomainEntry;
            DomainCatalog.GetInstance().TryGetEntryById(formula.DomainKey, out baseDomainEntry);
            SelectedBaseDomainEntry = baseDomainEntry;
            FormulaWindowBinder.PushParameterNames(this);
        }

        CodeEditorView IFormulaWindow.JintCodeEditorControl => JintCodeEditorControl;

        public FormulaObject FormulaObject => formula;

        public SortableBindingList<IncludeObject> IncludeObjects => includes.DatabaseModelObjectCollection;

        public SortableBindingList<ParameterObject> ParameterObjects => parameters.GetParameters().DatabaseModelObjectCollection;

        public IncludeObject SelectedIncludeObject
        {
            get { return selectedIncludeObject; }
            set { SetProperty(ref selectedIncludeObject, value, nameof(SelectedIncludeObject)); }
        }

        public ParameterObject SelectedParameterObject
        {
            get { return selectedParameterObject; }
            set { SetProperty(ref selectedParameterObject, value, nameof(SelectedParameterObject)); }
        }

        public IReadOnlyList<BaseDomainEntry> BaseDomainEntries => DomainCatalog.GetInstance().GetBaseEntries();

        public BaseDomainEntry SelectedBaseDomainEntry
        {
            get { return selectedBaseDomainEntry; }
            set { SetProperty(ref selectedBaseDomainEntry, value, nameof(SelectedBaseDomainEntry)); }
        }

        public IReadOnlyList<DomainEntryBase> CompatibleDomainEntries
        {
            get { return compatibleDomainEntries; }
            set { SetProperty(ref compatibleDomainEntries, value, nameof(CompatibleDomainEntries)); }
        }

        public DomainEntryBase SelectedCompatibleDomainEntry
        {
            get { return selectedCompatibleDomainEntry; }
            set { SetProperty(ref selectedCompatibleDomainEntry, value, nameof(SelectedCompatibleDomainEntry)); }
        }

        public IReadOnlyCollection<VariableEntryBase> SelectedCompatibleDomainEntryVariables
        {
            get { return selectedCompatibleDomainEntryVariables; }
            set { SetProperty(ref selectedCompatibleDomainEntryVariables, value, nameof(SelectedCompatibleDomainEntryVariables)); }
        }

        public VariableEntryBase SelectedDomainEntryVariable
        {
            get { return selectedDomainEntryVariable; }
            set { SetProperty(ref selectedDomainEntryVariable, value, nameof(SelectedDomainEntryVariable)); }
        }

        private IEnumerable<string> ParameterNames => ParameterObjects.Select(p => p.Name);

        private void AddIncludeButton_Click(object sender, RoutedEventArgs e)
        {
            DialogHelper.ShowOwnedDialog(() => new NewInclude(PortfolioManagerState, includes, ParameterNames), this);
        }

        private void EditIncludeButton_Click(object sender, RoutedEventArgs e)
        {
            if (ValidationHelpers.ValidateInclude(this, SelectedIncludeObject))
                DialogHelper.ShowOwnedDialog(() => new IncludeEditorWindow(PortfolioManagerState, provider.GetNestedCollection(includes, SelectedIncludeObject), ParameterNames), this);
        }

        private void DeleteIncludeButton_Click(object sender, RoutedEventArgs e)
        {
            if (ValidationHelpers.ValidateInclude(this, SelectedIncludeObject) && ValidationHelpers.ConfirmYesNo(this))
                includes.DeleteItem(SelectedIncludeObject);
        }

        private void AddParameterButton_Click(object sender, RoutedEventArgs e)
        {
            DialogHelper.ShowOwnedDialog(() => new ParameterEditorWindow2(PortfolioManagerState, parameters.GetParameters()), this);
            FormulaWindowBinder.PushParameterNames(this);
        }

        private void EditParameterButton_Click(object sender, RoutedEventArgs e)
        {
            if (!ValidationHelpers.ValidateParameter(this, SelectedParameterObject))
                return;
            FormulaWindowBinder.ShowParameterEditor(this, PortfolioManagerState, parameters.GetNestedParameterCollection(SelectedParameterObject));
            FormulaWindowBinder.PushParameterNames(this);
        }

        private void DeleteParameterButton_Click(object sender, RoutedEventArgs e)
        {
            if (!ValidationHelpers.ValidateParameter(this, SelectedParameterObject) || !ValidationHelpers.ConfirmYesNo(this))
                return;
            parameters.GetParameters().DeleteItem(SelectedParameterObject);
            FormulaWindowBinder.PushParameterNames(this);
        }

        /// <summary>
        /// Runs the code as it stands in the editor, in the selected compatible domain, with the
        /// listed parameters and includes, on the testing data the user picks.
        /// </summary>
        private void TestButton_Click(object sender, RoutedEventArgs e)
        {
            TestingDataSelectionDialog dialog;
            if (!DialogHelper.TryShowDialog(() => new TestingDataSelectionDialog(PortfolioManagerState), out dialog, this) || dialog.CancelClicked)
                return;
            var runner = new FormulaRunner(new BusinessModelContext(PortfolioManagerState, provider), formula.Name, SelectedCompatibleDomainEntry,
                                           JintCodeEditorControl.Code, ParameterObjects, IncludeObjects);
            var result = runner.Evaluate(dialog.SelectedTestingDataObject);
            if (result.GetKind() == ResultState.Failure)
                ValidationHelpers.ShowOperationResultError(this, result.GetError());
            else
                DXMessageBox.Show(this, result.Value.ToString(), string.Empty, MessageBoxButton.OK);
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // The editor's text is copied in by hand, so the validator checks the current code.
            formula.Code = JintCodeEditorControl.Code;
            var validator = new FormulaObjectValidator(formula, true);
            if (validator.Errors.HasErrors)
            {
                ValidationHelpers.ShowValidationErrors(this, validator.Errors);
                return;
            }
            provider.GetUnitOfWork().CommitChanges();
            Close();
        }
    }

    /// <summary>
    /// Creates a formula in the given repository. Opened from the formula pickers' buttons: by
    /// WindowLauncher.ShowNewFormulaWindow, which the view models' ShowNewFormulaViewCommand calls, and
    /// by SessionWindowBase.OnOpenManagerClick; also by the formulas view's Add (nothing opens
    /// that view).
    /// </summary>
    [ViewName("NewFormula")]
    public sealed class NewFormulaWindow : FormulaWindow
    {
        public NewFormulaWindow(ViewContext2 context, IObjectRepository<FormulaObject> repository)
            : base(context, repository.GetUnitOfWorkProvider(), repository, repository.CreateObject<FormulaObject>())
        {
        }
    }

    /// <summary>
    /// Edits the selected formula of the source (the formulas view's edit).
    /// </summary>
    [ViewName("EditFormula")]
    public sealed class EditFormulaObjectWindow : FormulaWindow
    {
        public EditFormulaObjectWindow(ViewContext2 context, IModelObjectSource<FormulaObject> source)
            : base(context, source.GetUnitOfWorkProvider(), source, source.SelectedItem())
        {
        }
    }
}
