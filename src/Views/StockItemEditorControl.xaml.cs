namespace Views
{
    /// <summary>
    /// Interaction logic for StockItemEditorControl.xaml
    /// </summary>
    public sealed partial class StockItemEditorControl : NotifyingUserControl
    {
        /// <summary>
        /// Has no properties of its own; all behaviour comes from its XAML and
        /// NotifyingUserControl.
        /// </summary>
        public StockItemEditorControl()
        {
            InitializeComponent();
        }
    }
}
