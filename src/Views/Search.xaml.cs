/*
 * A user control with no logic beyond loading its XAML layout.
 */
namespace Views
{
  public partial class Search : NotifyingUserControl
  {
    public Search()
    {
      InitializeComponent();
    }
  }
}
