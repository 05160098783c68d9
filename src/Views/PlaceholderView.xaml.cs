/*
 * A user control whose constructor only loads its XAML-defined content.
 */
namespace Views
{
    public sealed partial class PlaceholderView : NotifyingUserControl
    {
        public PlaceholderView()
        {
            InitializeComponent();
        }
    }
}
