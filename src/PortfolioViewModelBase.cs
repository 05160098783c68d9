/*
 * Base view model that ties a view to a view context and a lazily loaded data session, and exposes
 * commands that open the new formula and new currency windows. The protected constructors build
 * the session from the context's user key, using one of two createSession overloads, and then
 * chain to the private constructor. That constructor stores the fields and builds both relay
 * commands. When a command runs, it loads the window's data through a new local session but
 * commits through the held Session.
 */
using PortfolioManager.DatabaseModel;
using System.Windows.Input;

/// <summary>
/// Base view model
/// </summary>
public abstract class PortfolioViewModelBase<T> : ModelHolderBase<T> where T : ICollectionView
{
    readonly ViewContext2 viewContext;
    readonly LazyDataContext dataContext;
    readonly ICommand showNewFormulaViewCommand, showNewCurrencyViewCommand;

    /// <summary>
    /// Both protected constructors end here, so the commands are built only after the context and
    /// session fields are set. The commands read GetModel and PortfolioManagerState when they run,
    /// not when they are built.
    /// </summary>
    private PortfolioViewModelBase(T view, ViewContext2 viewContext, LazyDataContext dataContext)
        : base(view)
    {
        this.viewContext = viewContext;
        this.dataContext = dataContext;
        this.showNewFormulaViewCommand = new GalaSoft.MvvmLight.CommandWpf.RelayCommand(() =>
        {
            // A new session is made on each run. The two false values sit where createSession
            // passes subscribeToMessages and trackModifications.
            LazyDataContext session = new LazyDataContext(PortfolioManagerState.GetUserKey(), false, false);
            GetModel().ShowNewFormulaWindow(PortfolioManagerState, session.GetFormulaRepository().Formulas());
            // The commit goes through the view model's own Session, not through the local session
            // that supplied the formulas.
            Session.GetFormulaRepository().GetUnitOfWorkProvider().CommitChanges();
        });

        // This is the same pattern as the formula command, bound to a private method rather than a
        // lambda.
        this.showNewCurrencyViewCommand = new GalaSoft.MvvmLight.CommandWpf.RelayCommand(showNewCurrencyView);
    }

    protected PortfolioViewModelBase(T view, ViewContext2 viewContext, IUnitOfWorkProvider unitOfWorkProvider, bool subscribeToMessages)
        : this(view, viewContext, createSession(viewContext, unitOfWorkProvider, subscribeToMessages))
    {
    }

    protected PortfolioViewModelBase(T view, ViewContext2 viewContext, bool subscribeToMessages, bool trackModifications)
        : this(view, viewContext, createSession(viewContext, subscribeToMessages, trackModifications))
    {
    }

    /// <summary>
    /// Gets the GUI.
    /// </summary>
    /// <value>The GUI.</value>
    public ViewContext2 PortfolioManagerState { get { return viewContext;  } }


   /// <summary>
   /// Gets the current user session.
   /// </summary>
   /// <value>
   /// The current user session.
   /// </value>
    public LazyDataContext Session
    {
        get { return dataContext; }
    }

    /// <summary>
    /// Shows the new formula view command.
    /// </summary>
    /// <value>The new formula view command.</value>
    public ICommand ShowNewFormulaViewCommand
    {
        get
        {
            return showNewFormulaViewCommand;
        }
    }

    /// <summary>
    /// Shows the new currency view command.
    /// </summary>
    /// <value>The new currency view command.</value>
    public ICommand ShowNewCurrencyViewCommand
    {
        get
        {
            return showNewCurrencyViewCommand;
        }
    }

    private void showNewCurrencyView()
    {
        LazyDataContext session = new LazyDataContext(PortfolioManagerState.GetUserKey(), false, false);
        GetModel().ShowNewCurrencyWindow(session.GetCurrencySource().GetCurrencyHolder());
        Session.GetCurrencySource().GetUnitOfWorkProvider().CommitChanges();
    }

    private static LazyDataContext createSession(ViewContext2 viewContext, IUnitOfWorkProvider unitOfWorkProvider, bool subscribeToMessages)
    {
        return new LazyDataContext(viewContext.GetUserKey(), unitOfWorkProvider, subscribeToMessages);
    }
    
    /// <summary>
    /// This overload takes a second flag in place of a unit-of-work provider; it is the constructor
    /// shape also used by both commands.
    /// </summary>
    private static LazyDataContext createSession(ViewContext2 viewContext, bool subscribeToMessages, bool trackModifications)
    {
        return new LazyDataContext(viewContext.GetUserKey(), subscribeToMessages, trackModifications);
    }
}
