using PortfolioManager.Presenter.License;

namespace Views
{
    /// <summary>
    /// The evaluation (trial) window ReportPrinter2 asks the hidden licence code for: it shows how
    /// long the evaluation copy may still run and offers to continue, to install a licence or to
    /// exit; the choice is read from its presenter once it is closed.
    /// </summary>
    public sealed partial class EvaluationWindow : LoggingWindowBase, EvaluationView
    {
        private readonly EvaluationPresenter presenter;

        public EvaluationWindow()
        {
            InitializeComponent();
            presenter = new EvaluationPresenter(this);
            DataContext = presenter;
            Loaded += (sender, args) => presenter.LoadedCommand.Execute(null);
        }

        public EvaluationPresenter Presenter()
        {
            return presenter;
        }
    }
}
