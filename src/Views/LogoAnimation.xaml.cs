/*
 * Code-behind for the logo animation control, which only loads its markup.
 */
namespace Views
{
    public sealed partial class LogoAnimation : NotifyingUserControl
    {
        public LogoAnimation()
        {
            InitializeComponent();
        }
    }
}
