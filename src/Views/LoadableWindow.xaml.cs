/*
 * User control whose content comes entirely from its markup.
 */
namespace Views
{
	public sealed partial class LoadableWindow : NotifyingUserControl
	{
		public LoadableWindow()
		{
			InitializeComponent();
		}
	}
}
