using System.Windows.Threading;
using PortfolioManager.DatabaseModel;

/// <summary>
/// The window to create a new trade group
/// </summary>
[ViewName("NewTradeGroup")]
public sealed partial class TradeGroupWindow : WindowLauncher, IDialogHost, IDataBound, ICollectionView, IDispatcherHost
{
    private readonly TradeGroupEditor m_ViewModel;

    /// <summary>
    /// Initializes
    /// </summary>
    public TradeGroupWindow(ViewContext2 Context, IObjectRepository<TradeGroupObject> Repository)
    {
        // The XAML must be loaded before the view model is created and set as the DataContext, so
        // that bindings resolve against it.
        InitializeComponent();
        m_ViewModel = new TradeGroupEditor(this, Context, Repository);
        DataContext = GetViewModel();
    }

    /// <summary>
    /// The view model of the window
    /// </summary>
    public TradeGroupEditor GetViewModel()
    {
        return m_ViewModel;
    }

    /// <summary>
    /// Explicit implementation exposes the window's own Dispatcher, so the view model can marshal
    /// work to the UI thread.
    /// </summary>
    Dispatcher IDispatcherHost.Dispatcher
    {
        get { return Dispatcher; }
    }

    /// <summary>
    /// Lets the view model close the window without a reference to the Window type.
    /// </summary>
    void IDispatcherHost.Close()
    {
        Close();
    }
}
