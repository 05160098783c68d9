/*
 * User control that only loads its XAML-defined content through InitializeComponent.
 */
namespace Views
{
    public sealed partial class ConfirmDialogView : NotifyingUserControl
    {
        public ConfirmDialogView()
        {
            InitializeComponent();
        }
    }
}
