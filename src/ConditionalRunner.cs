using System;

public sealed class ConditionalRunner : IStringCallback
{
	private string _propertyName;
	private Func<bool> _condition;
	private Action _action;

	public ConditionalRunner(Func<bool> condition, Action action, string propertyName)
	{
		_propertyName = propertyName;
		_condition = condition;
		_action = action;
	}

	/// <summary>
	/// Does nothing when the condition is false; otherwise runs the action first, then passes the
	/// property name.
	/// </summary>
	public void Notify(Action<string> callback)
	{
		if (_condition())
		{
			_action();
			callback(_propertyName);
		}
	}
}
