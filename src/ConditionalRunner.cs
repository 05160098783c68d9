using System;

public sealed class ConditionalRunner : IStringCallback
{
	private string _id;
	private Func<bool> _isOpenFunc;
	private Action _closeAction;

	public ConditionalRunner(Func<bool> isOpenFunc, Action closeAction, string id)
	{
		_id = id;
		_isOpenFunc = isOpenFunc;
		_closeAction = closeAction;
	}

	/// <summary>
	/// Does nothing when the item is not open; otherwise closes it first, then passes its id.
	/// </summary>
	public void Notify(Action<string> callback)
	{
		if (_isOpenFunc())
		{
			_closeAction();
			callback(_id);
		}
	}
}
