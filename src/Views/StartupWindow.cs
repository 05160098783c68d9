/*
 * A user control whose code here only loads its XAML-defined content.
 */
namespace Views
{
    public sealed partial class StartupWindow : NotifyingUserControl
    {
        public StartupWindow()
        {
            InitializeComponent();
        }
    }
}
