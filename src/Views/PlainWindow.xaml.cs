/*
 * A user control with no logic beyond loading its XAML-defined content.
 */
namespace Views
{
    /// <summary>
    ///     PlainWindow.xaml 的交互逻辑
    /// </summary>
    public sealed partial class PlainWindow : NotifyingUserControl
    {
        public PlainWindow()
        {
            this.InitializeComponent();
        }
    }
}
