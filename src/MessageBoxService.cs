/*
 * Adapts IMessageBoxService to DevExpress message boxes, parenting each box to the window given at
 * construction when one was supplied.
 */
using DevExpress.Xpf.Core;
using System.Windows;

public class MessageBoxService : IMessageBoxService
{
	private readonly Window _owner;

	public MessageBoxService(Window owner)
	{
		_owner = owner;
	}

	MessageBoxResult IMessageBoxService.Show
	(
		string messageBoxText,
		string caption,
		MessageBoxButton button,
		MessageBoxImage icon,
		MessageBoxResult defaultResult
	)
	{
		// A null owner leaves the box unparented.
		if (_owner != null)
		{
			return DXMessageBox.Show
			(
				_owner,
				messageBoxText,
				caption,
				button,
				icon,
				defaultResult
			);
		}
		else
		{
			return DXMessageBox.Show
			(
				messageBoxText,
				caption,
				button,
				icon,
				defaultResult
			);
		}
	}
}
