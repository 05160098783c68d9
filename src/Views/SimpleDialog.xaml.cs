/*
 * Code-behind for a simple dialog control, which only loads its markup.
 */
namespace Views
{
    public sealed partial class SimpleDialog : NotifyingUserControl
    {
        public SimpleDialog()
        {
            InitializeComponent();
        }
    }
}
