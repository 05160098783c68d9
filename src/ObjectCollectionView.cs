using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Xml;
using PortfolioManager.DatabaseModel;

/// <summary>
/// Wraps a single repository item and re-raises repository events only when they concern that exact
/// instance.
/// </summary>
public sealed class ObjectCollectionView<__DerivedObjectT, __ParentDerivedObjectT> : EventedModelBase<__DerivedObjectT, __ParentDerivedObjectT> where __DerivedObjectT : ModelObjectBase where __ParentDerivedObjectT : __DerivedObjectT
{
	// Fields -------------------------------------------------------------------------------
	private readonly IObjectRepository<__DerivedObjectT> repository;
	private readonly __ParentDerivedObjectT item;
	/// <summary>
	/// The weak handlers are kept in fields so they live exactly as long as this view. The
	/// repository's weak subscriptions do not keep the view alive.
	/// </summary>
	private readonly WeakEventHandler<ValueEventArgs<__DerivedObjectT>> deletedHandler;
	private readonly WeakEventHandler<ValueEventArgs<__DerivedObjectT>> insertedHandler;
	private readonly WeakEventHandler<ValueEventArgs<__DerivedObjectT>> updatedHandler;
	private readonly DeferredValue<ReadOnlyCollection<__DerivedObjectT>> children;

	// Constructors -------------------------------------------------------------------------

	public ObjectCollectionView(IObjectRepository<__DerivedObjectT> repository, __ParentDerivedObjectT item)
	{
		this.repository = repository;
		this.item = item;
		// Children are built lazily once, on the first GetChildren call. Later repository changes
		// are not reflected in the cached list.
		this.children = new DeferredValue<ReadOnlyCollection<__DerivedObjectT>>(this.CreateChildren);
		this.deletedHandler = new WeakEventHandler<ValueEventArgs<__DerivedObjectT>>(this.OnDeleted);
		this.insertedHandler = new WeakEventHandler<ValueEventArgs<__DerivedObjectT>>(delegate(object sender, ValueEventArgs<__DerivedObjectT> args)
		{
			// Casting to object forces reference identity rather than any overloaded equality.
			if ((object)this.item == (object)args.GetValue())
			{
				base.RaiseInserted(this.item);
			}
		});
		this.updatedHandler = new WeakEventHandler<ValueEventArgs<__DerivedObjectT>>(this.OnUpdated);
		this.SubscribeToRepository();
	}

	// Methods -------------------------------------------------------------------------------

	private void SubscribeToRepository()
	{
		TypedWeakEventManager<EventForwarder<__DerivedObjectT>, IObjectEvents<__DerivedObjectT>>.RegisterListener(this.repository, this.deletedHandler);
		TypedWeakEventManager<ModelEventForwarder<__DerivedObjectT>, IObjectEvents<__DerivedObjectT>>.RegisterListener(this.repository, this.insertedHandler);
		TypedWeakEventManager<ItemChangedRelay<__DerivedObjectT>, IObjectEvents<__DerivedObjectT>>.RegisterListener(this.repository, this.updatedHandler);
	}

	private void OnDeleted(object sender, ValueEventArgs<__DerivedObjectT> args)
	{
		if ((object)this.item == (object)args.GetValue())
		{
			base.RaiseDeleted(this.item);
		}
	}

	private void OnUpdated(object sender, ValueEventArgs<__DerivedObjectT> args)
	{
		if ((object)this.item == (object)args.GetValue())
		{
			base.RaiseUpdated(this.item);
		}
	}

	public override void DeleteSelectedItem()
	{
		this.item.DeleteFromSession();
	}

	public override __ParentDerivedObjectT SelectedItem()
	{
		return this.item;
	}

	public override ReadOnlyCollection<__DerivedObjectT> GetChildren()
	{
		return this.children.Value;
	}

	public override IUnitOfWorkProvider GetUnitOfWorkProvider()
	{
		return this.repository.GetUnitOfWorkProvider();
	}

	private ReadOnlyCollection<__DerivedObjectT> CreateChildren()
	{
		return this.repository.DatabaseModelObjectCollection.ToList().AsReadOnly();
	}
}
