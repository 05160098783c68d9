public abstract class AlertViewModelBase<T> : PortfolioViewModelBase<T> where T : IAlertView2
{
    #region Public
    public abstract string Title
    {
        get;
    }

    public System.Windows.Input.ICommand SaveCommand
    {
        get { return this.saveCommand; }
    }

    public System.Windows.Input.ICommand CancelCommand
    {
        get { return this.cancelCommand; }
    }

    public NotifyingReadOnlyCollection<PortfolioManager.DatabaseModel.Formula.FormulaObject> FormulaObjects
    {
        get { return this.formulaObjects.Value; }
    }

    public PortfolioManager.DatabaseModel.AlertObject AlertObject
    {
        get { return this.alertObject;  }
    }
    #endregion

    #region Protected
    /// <summary>
    /// </summary>
    /// <param name="view">The view of the alert.</param>
    /// <param name="viewContext">The context of the view.</param>
    /// <param name="session">The provider of the units of work.</param>
    /// <param name="alertObject">The alert object of the form. Must always be present. Even if there is no user
    ///     interface, or the user interface does not (directly) control the values of the AlertObject. In this case
    ///     the derived classes must update the AlertObject themselves.</param>
    protected AlertViewModelBase(T view, ViewContext2 viewContext, IUnitOfWorkProvider session, PortfolioManager.DatabaseModel.AlertObject alertObject)
        : base(view, viewContext, session, false)
    {
        // The alert object is stored before the commands and the deferred formula list are built,
        // because CreateFormulaObjects and the AlertType watch both read it.
        this.alertObject = alertObject;

        this.saveCommand = new GalaSoft.MvvmLight.CommandWpf.RelayCommand(this.Save); 
        this.cancelCommand = new GalaSoft.MvvmLight.CommandWpf.RelayCommand(() => this.GetModel().Close());
        // The formula list is built only on first access, because it depends on the alert's
        // current AlertType.
        this.formulaObjects = new DeferredValue<NotifyingReadOnlyCollection<PortfolioManager.DatabaseModel.Formula.FormulaObject>>(() => this.CreateFormulaObjects());
        this.WatchAlertType();
    }
    #endregion

    #region Private
    private readonly System.Windows.Input.ICommand saveCommand;
    private readonly System.Windows.Input.ICommand cancelCommand;
    private readonly DeferredValue<NotifyingReadOnlyCollection<PortfolioManager.DatabaseModel.Formula.FormulaObject>> formulaObjects;
    private readonly PortfolioManager.DatabaseModel.AlertObject alertObject;
    
    void WatchAlertType()
    {
        // When AlertType changes, the cached formula list is reset so the next read rebuilds it
        // for the new type's domain entry.
        this.GetPropertyChangedLinks()
            .WatchShallow<AlertViewModelBase<T>, PortfolioManager.DatabaseModel.AlertType, NotifyingReadOnlyCollection<PortfolioManager.DatabaseModel.Formula.FormulaObject>>(this,
                i => i.AlertObject.AlertType, () => 
            {
                this.formulaObjects.Reset();
            }, () => this.FormulaObjects);
    }

    NotifyingReadOnlyCollection<PortfolioManager.DatabaseModel.Formula.FormulaObject> CreateFormulaObjects()
    {
        PortfolioManager.Formula.Parameter.BaseDomainEntry domain = DomainCatalog.GetInstance().GetEntryForAlert(this.AlertObject.AlertType);
        return this.Session.GetFormulaRepository().GetFormulasForParameter(domain);
    }
    #endregion

    #region Command methods
    void Save()
    {
        // Validation runs before anything is written; when there are errors, the model is not
        // touched and the form stays open.
        var validator = new PortfolioManager.Validation.Validator.DatabaseModel.AlertObjectValidator(this.AlertObject, true);
        if (validator.Errors.HasErrors)
        {
            ValidationHelper.ShowErrors(this.GetModel().GetSelectionState(), validator.Errors);
        }
        else
        {
            // On success the session provider commits and the same model call as Cancel runs.
            this.Session.GetSessionProvider().CommitChanges();
            this.GetModel().Close();
        }
    }
    #endregion
}
