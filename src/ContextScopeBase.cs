/*
 * Gives each instance a key created once in the constructor, and uses that key to tell the shared
 * MessageBus instance to resume, pause or close it. The nested scope classes call a begin method
 * in their constructor and EndScope in Dispose, so a using block brackets the work between them.
 */
using System;

public abstract class ContextScopeBase
{
	private readonly UniqueKey context;

	protected ContextScopeBase()
	{
		this.context = UniqueKey.Create();
	}

	public UniqueKey GetContext()
	{
		return this.context;
	}

	public void BeginReadScope()
	{
		MessageBus messageBus = MessageBus.GetInstance();

		messageBus.Resume(this.GetContext());
	}

	public void BeginWriteScope()
	{
		MessageBus messageBus = MessageBus.GetInstance();

		messageBus.Pause(this.GetContext());
	}

	public void EndScope()
	{
		MessageBus messageBus = MessageBus.GetInstance();

		messageBus.Close(this.GetContext());
	}

	/// <summary>
	/// Dispose the returned object, for example with using, because EndScope runs only from
	/// Dispose.
	/// </summary>
	public IDisposable CreateReadScope()
	{
		return new ReadScope(this);
	}

	public IDisposable CreateWriteScope()
	{
		return new WriteScope(this);
	}

	private sealed class WriteScope : IDisposable
	{
		private readonly ContextScopeBase owner;

		public WriteScope(ContextScopeBase owner)
		{
			this.owner = owner;
			this.owner.BeginWriteScope();
		}

		public void Dispose()
		{
			this.owner.EndScope();
		}
	}

	private sealed class ReadScope : IDisposable
	{
		private readonly ContextScopeBase owner;

		public ReadScope(ContextScopeBase owner)
		{
			this.owner = owner;
			this.owner.BeginReadScope();
		}

		public void Dispose()
		{
			this.owner.EndScope();
		}
	}
}
