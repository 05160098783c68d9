/*
 * Code-behind for a user control whose content comes entirely from its XAML through
 * InitializeComponent.
 */
namespace Views
{
    public sealed partial class TradingHoursDialog : NotifyingUserControl
    {
        public TradingHoursDialog()
        {
            InitializeComponent();
        }
    }
}
