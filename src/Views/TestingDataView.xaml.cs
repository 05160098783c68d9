/*
 * Code-behind that only builds the view's markup-defined content.
 */
namespace Views
{
    public sealed partial class TestingDataView : NotifyingUserControl
    {
        public TestingDataView()
        {
            this.InitializeComponent();
        }
    }
}
