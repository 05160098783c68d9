using System;
using System.Windows;

/// <summary>
/// Closes the wrapped <see cref="Window"/> when disposed.
/// </summary>
public sealed class WindowScope : IDisposable
{
	#region data

	private readonly Window _wnd;

	#endregion

	#region ctor

	public WindowScope(Window wnd)
	{
		_wnd = wnd;
	}

	#endregion

	#region IDisposable impl

	/// <summary>
	/// Close is called on every Dispose, so a second Dispose closes the window again.
	/// </summary>
	public void Dispose()
	{
		_wnd.Close();
	}

	#endregion
}
