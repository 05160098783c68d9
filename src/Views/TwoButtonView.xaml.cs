/*
 * A user control whose constructor only loads its XAML-defined content.
 */
namespace Views
{
    public sealed partial class TwoButtonView : NotifyingUserControl
    {
        public TwoButtonView()
        {
            InitializeComponent();
        }
    }
}
