/*
 * Relays transaction-change notifications, posting them to a WPF dispatcher when raised off its
 * thread and otherwise calling handlers directly. Handlers are combined without locks, and each
 * posted operation is queued so PurgeCompleted can trim finished ones and DrainPending can wait
 * out the rest.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

public sealed class DispatcherEventRelay
{
	/// <summary>
	/// Dispatcher operations posted by Raise, in the order posted; every access locks the queue
	/// itself.
	/// </summary>
	private readonly Queue<DispatcherOperation> _operationsInFlight;
	private readonly Dispatcher _dispatcher;
	private TransactionChangedHandler _transactionChangedHandler;
	private readonly LockScope _lockScope;
	private readonly UniqueKey _owner;
	private readonly bool _isDeferred;
	private DeliveryState _state;

	public DispatcherEventRelay(Dispatcher dispatcher, UniqueKey owner, IWeakEventListener eventListener, bool isDeferred)
	{
		_operationsInFlight = new Queue<DispatcherOperation>();
		_lockScope = new LockScope();
		_dispatcher = dispatcher;
		_owner = owner;
		_isDeferred = isDeferred;
		SetState(default(DeliveryState));

		TypedWeakEventManager<EventDeliveryRegistrar, DispatcherEventRelay>
		  .RegisterListener(this, eventListener);
	}

	public void AddHandler(TransactionChangedHandler value)
	{
		var current = _transactionChangedHandler;
		TransactionChangedHandler previous;
		do
		{
			previous = current;
			TransactionChangedHandler combined = (TransactionChangedHandler)System.Delegate.Combine(previous, value);
			// Publishes the combined delegate only if the field still holds what was read;
			// otherwise it retries with the newer value, so concurrent adds and removes aren't
			// lost.
			current = System.Threading.Interlocked.CompareExchange<TransactionChangedHandler>(ref _transactionChangedHandler, combined, previous);
		} while (current != previous);
	}

	public void RemoveHandler(TransactionChangedHandler value)
	{
		var current = _transactionChangedHandler;
		TransactionChangedHandler previous;
		do
		{
			previous = current;
			TransactionChangedHandler remaining = (TransactionChangedHandler)System.Delegate.Remove(previous, value);
			current = System.Threading.Interlocked.CompareExchange<TransactionChangedHandler>(ref _transactionChangedHandler, remaining, previous);
		} while (current != previous);
	}

	public LockScope GetLookup()
	{
		return _lockScope;
	}

	public UniqueKey GetOwner()
	{
		return _owner;
	}

	public bool HasOwner()
	{
		return GetOwner() != null;
	}

	public bool IsDeferred()
	{
		return _isDeferred;
	}

	public DeliveryState GetState()
	{
		return _state;
	}

	public void SetState(DeliveryState state)
	{
		_state = state;
	}

	public void Raise(Views.ReloadRequestType kind, string[] args)
	{
		// Takes a snapshot of the handler so a concurrent RemoveHandler can't null it between the
		// check and the call.
		var handler = _transactionChangedHandler;
		if (handler != null)
		{
			var eventArgs = new MessageEventArgs(kind, args);
			// With no dispatcher, or when already on its thread, the handler runs synchronously;
			// otherwise it is posted at Background priority and its operation is tracked.
			if (_dispatcher != null && !_dispatcher.CheckAccess())
			{
				var operation = _dispatcher.BeginInvoke(handler, DispatcherPriority.Background, this, eventArgs);
				lock (_operationsInFlight)
				{
					_operationsInFlight.Enqueue(operation);
				}
				return;
			}
			handler(this, eventArgs);
		}
	}

	public void PurgeCompleted()
	{
		lock (_operationsInFlight)
		{
			while (_operationsInFlight.Count > 0)
			{
				var operation = _operationsInFlight.Peek();
				// Stops at the first unfinished operation, so finished ones queued behind it stay
				// until it completes.
				if (operation.Status != DispatcherOperationStatus.Aborted && operation.Status != DispatcherOperationStatus.Completed)
				{
					break;
				}
				_operationsInFlight.Dequeue();
			}
		}
	}

	public void DrainPending()
	{
		while (true)
		{
			DispatcherOperation operation;
			lock (_operationsInFlight)
			{
				if (_operationsInFlight.Count == 0)
				{
					break;
				}
				// The operation is dequeued under the lock but awaited outside it, so Raise can
				// still enqueue while this waits.
				operation = _operationsInFlight.Dequeue();
			}
			if (operation.Status != DispatcherOperationStatus.Aborted && operation.Status != DispatcherOperationStatus.Completed)
			{
				if (operation.Dispatcher.Thread == Thread.CurrentThread)
				{
					// On the dispatcher's own thread, this invokes an empty Background-priority
					// action, which runs only after earlier Background work such as this
					// operation.
					operation.Dispatcher.Invoke(new Action(() => { }), DispatcherPriority.Background);
				}
				else
				{
					operation.Wait();
				}
			}
		}
	}

	public bool HasHandlers()
	{
		return _transactionChangedHandler != null;
	}
}
