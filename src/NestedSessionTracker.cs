/*
 * Raises its own after-commit event once a root XPO session commits, taking into account commits
 * of nested units of work beneath it. A nested commit subscribes the tracker to its parent and
 * records the parent-to-child link in connectDictionary. disconnectHashSet marks sessions whose
 * commit has not yet been overridden by a commit lower in the chain. When a root session commits,
 * the event fires if no child is recorded or the recorded child is still marked. The whole chain
 * is then cleared and unsubscribed.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;

public sealed class NestedSessionTracker
{
	private readonly Dictionary<Session, Session> connectDictionary = new Dictionary<Session, Session>();
	private readonly HashSet<Session> disconnectHashSet = new HashSet<Session>();

	private EventHandler AfterCommitTransactionEventHandler;

	public NestedSessionTracker()
	{
	}

	public void TrackSession(Session session)
	{
		session.AfterCommitTransaction += SessionAfterCommitTransaction;
	}

	private void SessionAfterCommitTransaction(object sender, SessionManipulationEventArgs e)
	{
		this.MarkCommitted(e.Session);
		if (e.Session is NestedUnitOfWork)
		{
			var unitOfWork = (NestedUnitOfWork)e.Session;
			// Only the first nested commit per parent subscribes that parent, so the handler is
			// never attached twice through this path.
			if (!this.connectDictionary.ContainsKey(unitOfWork.Parent))
			{
				unitOfWork.Parent.AfterCommitTransaction += SessionAfterCommitTransaction;
				this.connectDictionary.Add(unitOfWork.Parent, unitOfWork);
			}
		}
		else
		{
			if (this.IsConnected(e.Session))
			{
				this.OnAfterCommitTransaction(sender, e);
			}
			this.Disconnect(e.Session);
		}
	}

	private bool IsConnected(Session session)
	{
		Session unitOfWork;
		if (this.connectDictionary.TryGetValue(session, out unitOfWork))
		{
			// For root → child, a child commit marks the child, so the root commit fires; a later
			// grandchild commit removes the child's mark, so the root commit does not fire.
			return this.disconnectHashSet.Contains(unitOfWork);
		}
		return true;
	}

	private void MarkCommitted(Session session)
	{
		this.disconnectHashSet.Add(session);
		// Each ancestor's mark is cleared, because a deeper commit means the pending work has
		// moved down the chain again.
		while (session is NestedUnitOfWork)
		{
			session = ((NestedUnitOfWork)session).Parent;
			this.disconnectHashSet.Remove(session);
		}
	}

	private void Disconnect(Session session)
	{
		var workingSession = session;
		this.disconnectHashSet.Remove(workingSession);
		// The first walk clears marks along the recorded chain; the second walk starts again from
		// the root to unsubscribe and drop each link.
		while (this.connectDictionary.TryGetValue(workingSession, out workingSession))
		{
			this.disconnectHashSet.Remove(workingSession);
		}
		workingSession = session;
		while (this.connectDictionary.TryGetValue(workingSession, out Session unitOfWorkSession))
		{
			workingSession.AfterCommitTransaction -= SessionAfterCommitTransaction;
			this.connectDictionary.Remove(workingSession);
			workingSession = unitOfWorkSession;
		}
	}

	private void OnAfterCommitTransaction(object sender, EventArgs e)
	{
		var handler = this.AfterCommitTransactionEventHandler;
		if (handler != null)
		{
			handler(sender, e);
		}
	}

	public void AddChangedHandler(EventHandler value)
	{
		// Retries until no other thread has replaced the delegate between the read and the swap,
		// so concurrent adds are not lost.
		EventHandler prevHandler = this.AfterCommitTransactionEventHandler;
		EventHandler comparand;
		EventHandler newHandler;
		do
		{
			comparand = prevHandler;
			newHandler = (EventHandler)System.Delegate.Combine(comparand, value);
			prevHandler = System.Threading.Interlocked.CompareExchange(ref AfterCommitTransactionEventHandler, newHandler, comparand);
		}
		while (prevHandler != comparand);
	}

	public void RemoveChangedHandler(EventHandler value)
	{
		EventHandler prevHandler = this.AfterCommitTransactionEventHandler;
		EventHandler comparand;
		EventHandler newHandler;
		do
		{
			comparand = prevHandler;
			// Uses the same compare-and-swap loop as AddChangedHandler; removing a handler that
			// was never added leaves the delegate unchanged.
			newHandler = (EventHandler)System.Delegate.Remove(comparand, value);
			prevHandler = System.Threading.Interlocked.CompareExchange(ref AfterCommitTransactionEventHandler, newHandler, comparand);
		}
		while (prevHandler != comparand);
	}
}
