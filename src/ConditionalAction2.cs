/*
 * Each Notify call evaluates the stored condition and runs the stored action only when it returns
 * true.
 */
using System;

public sealed class ConditionalAction2 : IStringCallback
{
	private readonly Func<bool> m_Condition;
	private readonly Action m_Action;

	public ConditionalAction2(Func<bool> condition, Action action)
	{
		m_Condition = condition;
		m_Action = action;
	}

	public void Notify(Action<string> callback)
	{
		if(m_Condition()) {
			m_Action();
		}
	}
}
