/*
 * Serves the user's custom grid views from one lazily built repository, along with an object set
 * and child or nested collections that all draw on it. The constructor only sets up the deferred
 * repository. The first call to GetCustomGridViews builds it and attaches the factory mapping, the
 * deletion handler and the refresh binding. OnRelevantChange refreshes the repository only once it
 * exists, then always raises Changed. Static helpers build change-log writers for the selected
 * view and look up views by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PortfolioManager.DatabaseModel;
using DevExpress.Xpo;
using Views;

public sealed class CustomGridViewController : DataSourceBase
{
	#region Volatile properties

	private readonly UserObject _user;

	private readonly DeferredValue<IObjectRepository<CustomGridObject>> _customGridObjects;

	#endregion

	#region ctor

	public CustomGridViewController(IUnitOfWorkProvider unitOfWorkProvider, bool subscribeToMessages, UserObject user)
		: base(unitOfWorkProvider, subscribeToMessages)
	{
		// _user holds what GetModelObject returns for the passed user, not the argument itself,
		// and the deletion handler later hands it to LayoutStore.
		_user = GetModelObject<UserObject>(user);

		// fetch data
		_customGridObjects = CreateCustomGridObjectsLazy(unitOfWorkProvider);

		// register for global update events
		RegisterWeakListener(ReloadRequestType.ReloadCustomGridViews);
	}

	#endregion

	#region initializers

	private static ModelObjectFactory<CustomGridObject> CreateCustomGridObject
	{
		// Each read builds a new factory whose delegate ignores its args and creates a
		// CustomGridObject in the given unit of work.
		get { return new ModelObjectFactory<CustomGridObject>((uow, args) => new CustomGridObject(uow)); }
	}

	private DeferredValue<IObjectRepository<CustomGridObject>> CreateCustomGridObjectsLazy(IUnitOfWorkProvider unitOfWorkProvider)
	{
		return new DeferredValue<IObjectRepository<CustomGridObject>>(() =>
			{
				var result = unitOfWorkProvider.GetObjects<CustomGridObject>();

				result.AddMapping(typeof(CustomGridObject), CreateCustomGridObject);

				// When a view is deleted, the Standard layout stored for it under the key
				// "CustomGridObject {Oid}" is marked for deletion as well, so no layout outlives
				// its view.
				result.AddItemDeletedHandler((sender, changedEventArg) =>
				{
					// The provider is fetched when the delete happens, not when the repository is
					// built. For example, a view with Oid 42 gives the key "CustomGridObject 42".
					var layoutStore = new LayoutStore(GetUnitOfWorkProvider(), false, _user, LayoutType.BasicGridView,
						string.Format("CustomGridObject {0}", changedEventArg.GetValue().TypeSafeCustomGridObjectID.Oid));
					layoutStore.MarkCurrentForDeletion();
				});

				// Binds repository refreshes to the same request type the constructor listens for.
				BindRefresh<CustomGridObject>(result, new[] { ReloadRequestType.ReloadCustomGridViews });

				return result;
			});
	}

	public IObjectRepository<CustomGridObject> GetCustomGridViews()
	{
		// Reading Value the first time runs the delegate in CreateCustomGridObjectsLazy, so the
		// set and collection getters below also trigger that first load.
		return _customGridObjects.Value;
	}

	public IModelHolder<CustomGridObject> GetCustomGridObjectSet()
	{
		return GetUnitOfWorkProvider().GetObjectSet<CustomGridObject>(GetCustomGridViews());
	}

	public IObjectCollection<CustomGridObject, CustomGridObject> GetChildCustomGridCollection(CustomGridObject customGridObject)
	{
		return GetUnitOfWorkProvider().GetChildCollection<CustomGridObject, CustomGridObject>(GetCustomGridViews(), customGridObject);
	}

	public IModelCollection<CustomGridObject, CustomGridObject> GetNestedCustomGridCollection(CustomGridObject customGridObject)
	{
		return GetUnitOfWorkProvider().GetNestedCollection<CustomGridObject, CustomGridObject>(GetCustomGridViews(), customGridObject);
	}

	#endregion

	#region Selection

	public static ChangeLogWriter<CustomGridObject> CreateChangeLogWriter(UserObject user, IObjectEvents<CustomGridObject> objectEvents)
	{
		return new ChangeLogWriter<CustomGridObject>(user, false, "SelectedCustomGridObject", objectEvents);
	}

	public static ChangeLogWriter<CustomGridObject> CreateChangeLogWriter(UserObject user, IObjectEvents<CustomGridObject> objectEvents,
		CustomGridObject currentValue, IObjectRepository<CustomGridColumnObject> customGridColumns)
	{
		var writer = CreateChangeLogWriter(user, objectEvents);

		// Adds an association from currentValue to the column repository, under the two names
		// given, on top of the basic writer.
		writer.AddAssociation<CustomGridColumnObject>(currentValue, "CurrentCustomGridObject", "CurrentCustomGridObjectDataSource", customGridColumns);

		return writer;
	}

	/// <summary>
	/// Several views may share a name, so matches are ordered by CreatedAt, oldest first. The query
	/// runs only when enumerated.
	/// </summary>
	public static IEnumerable<CustomGridObject> QueryCustomGridObjects(UnitOfWork unitOfWork, bool inTransaction, string name)
	{
		return
			new XPQuery<CustomGridObject>(unitOfWork, inTransaction)
				.Where(o => o.Name == name)
				.OrderBy(o => o.CreatedAt);
	}

	public static bool TryGetCustomGridObject(UnitOfWork unitOfWork, bool inTransaction, string name, out CustomGridObject result)
	{
		var enumerable = QueryCustomGridObjects(unitOfWork, inTransaction, name);
		// Takes the oldest match. With no match, result is null and false is returned.
		result = enumerable.FirstOrDefault();
		return result != null;
	}

	#endregion

	public override void OnRelevantChange()
	{
		// Only refreshes the list if the collection was already created, so a change notice never
		// triggers the first load.
		if (_customGridObjects.HasValue())
			GetCustomGridViews().Refresh();

		// Listeners are notified even when no refresh happened.
		RaiseChanged(this, EventArgs.Empty);
	}
}
