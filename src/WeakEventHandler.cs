using System;
using System.Windows;

public sealed class WeakEventHandler<T0> : IWeakEventListener where T0 : EventArgs
{
	private readonly EventHandler<T0> handler;

	public WeakEventHandler(EventHandler<T0> handler)
	{
		this.handler = handler;
	}

	public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
	{
		// The cast throws InvalidCastException when the manager delivers args that are not T0;
		// there is no type check first.
		T0 val = (T0)e;
		handler(sender, val);
		// Returning true tells the weak event manager the event was handled, for any sender or
		// args.
		return true;
	}
}
/// <summary>
/// Holds a simple flag plus a scope tracker created unflagged; both start false.
/// </summary>
public abstract class TrackedStateBase
{
	private bool isFlagged;

	private readonly RefCountedScope tracker;

	protected TrackedStateBase()
	{
		SetFlagged(false);
		tracker = new RefCountedScope(false);
	}

	public bool IsFlagged()
	{
		return isFlagged;
	}

	public void SetFlagged(bool value)
	{
		isFlagged = value;
	}

	public RefCountedScope GetTracker()
	{
		return tracker;
	}
}
