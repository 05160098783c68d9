/*
 * A user control whose constructor only loads its markup.
 */
namespace Views
{
    public sealed partial class AccountPage : NotifyingUserControl
    {
        public AccountPage()
        {
            InitializeComponent();
        }
    }
}
