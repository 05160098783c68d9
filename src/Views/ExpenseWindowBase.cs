/*
 * Base window that opens trade expense formula dialogs owned by itself: one builds a new formula
 * against a repository, the other edits an existing collection. Explicit IDispatcherHost members
 * expose its WPF dispatcher and Close.
 */
namespace Views
{
    using System.Windows;
    using System.Windows.Threading;
    using PortfolioManager.DatabaseModel;

    public abstract partial class ExpenseWindowBase : WindowLauncher, ITradeExpenseFormulaView, ICollectionView, IDispatcherHost
    {
        protected ExpenseWindowBase()
        {
            InitializeComponent();
        }

        public void ShowNewTradeExpenseFormulaWindow(ViewContext2 context, IObjectRepository<TradeExpenseFormulaObject> repository)
        {
            DialogHelper.ShowOwnedDialog(() => new TradeExpenseFormulaWindow(context, repository), this);
        }

        public void ShowEditTradeExpenseFormulaWindow(ViewContext2 context, IObjectCollection<TradeExpenseFormulaObject, TradeExpenseFormulaObject> map)
        {
            DialogHelper.ShowOwnedDialog(() => new TradeExpenseFormulaEditor(context, map), this);
        }

        Dispatcher IDispatcherHost.Dispatcher
        {
            // Returns the window's own dispatcher, so work queued through IDispatcherHost runs on
            // the UI thread that created this window.
            get { return this.Dispatcher; }
        }

        void IDispatcherHost.Close()
        {
            Close();
        }
    }
}
