/*
 * Code-behind for a window that only loads its markup.
 */
namespace Views
{
    public sealed partial class AlertWindow
    {

        public AlertWindow()
        {
            InitializeComponent();
        }
    }
}
