namespace Views
{
    /// <summary>
    /// The evaluation (trial) window ReportPrinter2 asks the hidden licence code for. The first
    /// commit has no markup for it.
    /// </summary>
    public sealed class EvaluationWindow : System.Windows.Window
    {
    }
}
