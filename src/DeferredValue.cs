/*
 * Holds a value that a creator delegate builds on first read and caches until Reset clears it.
 */
using System;

public class DeferredValue<T>
{
	private OptionalValue<T> m_lazy;
	private readonly Func<T> m_lazyCreator;
	private bool m_isUpdated;
	private readonly Action m_resetAction;

	public DeferredValue(Func<T> lazyCreator)
	{
		m_lazyCreator = lazyCreator;
		m_lazy = ResultFactory.Empty();
		m_isUpdated = false;
		m_resetAction = null;
	}

	public DeferredValue(Func<T> lazyCreator, Action resetAction)
	{
		m_lazyCreator = lazyCreator;
		m_lazy = ResultFactory.Empty();
		m_isUpdated = false;
		m_resetAction = resetAction;
	}

	public bool HasValue()
	{
		return m_lazy.HasValue();
	}

	public bool IsInitialized()
	{
		return m_isUpdated;
	}

	public T Value
	{
		get
		{
			if (!m_lazy.HasValue())
			{
				// The reset action runs only on the first creation, because m_isUpdated is never
				// cleared, so rebuilds after Reset skip it. Without an action, IsInitialized stays
				// false.
				m_lazy = m_lazyCreator();

				if (null != m_resetAction)
				{
					if (false == m_isUpdated)
					{
						m_resetAction();
						m_isUpdated = true;
					}
				}
			}

			return m_lazy.Value;
		}
	}

	public void Reset()
	{
		m_lazy = ResultFactory.Empty();
	}
}
