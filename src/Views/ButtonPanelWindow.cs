namespace Views
{
    public sealed partial class ButtonPanelWindow : NotifyingUserControl
    {
        public ButtonPanelWindow()
        {
            // InitializeComponent creates FirstButton and SecondButton from the XAML.
            InitializeComponent();
        }
    }
}
