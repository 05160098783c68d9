/*
 * Declares a user control whose constructor only loads its XAML-defined content.
 */
namespace Views
{
    /// <summary>
    ///     ButtonDialog.xaml 的交互逻辑
    /// </summary>
    public sealed partial class ButtonDialog : NotifyingUserControl
    {
        public ButtonDialog()
        {
            this.InitializeComponent();
        }
    }
}
