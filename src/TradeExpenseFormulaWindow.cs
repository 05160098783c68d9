using System.Windows.Threading;
using PortfolioManager.DatabaseModel;
using Views;

/// <summary>
/// Lets the user to edit the trading expense formula.
/// </summary>
[ViewName("NewTradeExpenseFormula")]
public sealed partial class TradeExpenseFormulaWindow : WindowLauncher, IComponentHost, IDataBound, ICollectionView, IDispatcherHost
{
    #region Constructors and destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="TradeExpenseFormulaWindow"/> class.
    /// </summary>
    /// <param name="context">The view context.</param>
    /// <param name="repository">The repository holding the trade expense formulas.</param>
    public TradeExpenseFormulaWindow(ViewContext2 context, IObjectRepository<TradeExpenseFormulaObject> repository)
    {
        this.InitializeComponent();
        // The view model gets this window as its dispatcher host, which lets it close the window
        // through IDispatcherHost.CloseWindow.
        this.model = new ForexTradeExpenseEditor(this, context, repository);
        // DataContext is set after the model exists, so bindings resolve against the ready view
        // model.
        this.DataContext = this.GetViewModel();
    }

    #endregion

    #region Methods

    public ForexTradeExpenseEditor GetViewModel()
    {
        return this.model;
    }

    /// <summary>
    /// Explicit implementation exposes the window's own dispatcher to the view model without a
    /// public member.
    /// </summary>
    Dispatcher IDispatcherHost.Dispatcher
    {
        get
        {
            return this.Dispatcher;
        }
    }

    void IDispatcherHost.Close()
    {
        this.Close();
    }

    #endregion

    #region Fields

    private readonly ForexTradeExpenseEditor model;

    #endregion
}
