namespace Views
{
    public sealed partial class ButtonPanelWindow : NotifyingUserControl
    {
        public ButtonPanelWindow()
        {
            // InitializeComponent creates ButtonOpenTrade and ButtonEditOpenTrade from the XAML.
            InitializeComponent();
        }
    }
}
