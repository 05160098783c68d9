/*
 * Presents one repository object through a nested unit of work, exposing its nested copy as the
 * selected item and nested copies of the repository's objects as children. The constructor fetches
 * the nested copy, prepares the children factory and weak handlers, then registers them with the
 * session and the unit-of-work provider. Session deletions and saves of that copy are forwarded as
 * deleted, inserted or updated events, and property changes stamp UpdatedAt with local time. The
 * property-change listener is removed on the provider's before-change event and added back on its
 * after-change event.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel;

public sealed class NestedObjectView<T_collectionType, T_modelType> : EventedModelBase<T_collectionType, T_modelType>,
    IModelCollection<T_collectionType, T_modelType>, IObjectCollection<T_collectionType, T_modelType>, IModelObjectSource<T_modelType>, IObjectEvents<T_modelType>
    where T_collectionType : ModelObjectBase
    where T_modelType : T_collectionType
{
    private readonly INestedSession iDatabase;

    private readonly T_collectionType iDatabaseModelObject;

    /// <summary>
    /// Nested copy from the current unit of work; every event, update and deletion acts on this
    /// copy, never on iDatabaseModelObject.
    /// </summary>
    private readonly T_modelType iDatabaseModelObject_ForUpdates;

    private readonly IObjectRepository<T_collectionType> iDatabaseModelObjectCollection;

    private readonly WeakEventHandler<PropertyChangedEventArgs> extendedPropertyChangedEventHandler;

    private readonly WeakEventHandler<ObjectManipulationEventArgs> objectManipulationEventHandler;

    private readonly WeakEventHandler<ObjectManipulationEventArgs> saveObjectManipulationEventHandler;

    private readonly WeakEventHandler<ValueEventArgs<IUnitOfWorkProvider>> historyEventDisableEventHandler;

    private readonly WeakEventHandler<ValueEventArgs<IUnitOfWorkProvider>> historyEventReEnableEventHandler;

    /// <summary>
    /// Its factory maps each repository object to its nested copy in the current unit of work.
    /// </summary>
    private readonly DeferredValue<ReadOnlyCollection<T_collectionType>> cachedOtherObjects;

    public NestedObjectView(INestedSession database, IObjectRepository<T_collectionType> collection, T_collectionType model)
    {
        iDatabaseModelObjectCollection = collection;

        iDatabase = database;

        iDatabaseModelObject = model;

        // The cast throws if model is only a T_collectionType, so callers must pass an instance of
        // the model type.
        iDatabaseModelObject_ForUpdates = iDatabase.CurrentUnitOfWork.GetNestedObject((T_modelType)model);

        cachedOtherObjects = new DeferredValue<ReadOnlyCollection<T_collectionType>>(() => {
            // Capacity comes from the repository count, so the list does not regrow while copying.
            var tempCollection = new List<T_collectionType>(iDatabaseModelObjectCollection.DatabaseModelObjectCollection.Count);

            foreach(var databaseModelObject in iDatabaseModelObjectCollection.DatabaseModelObjectCollection) {
                tempCollection.Add(iDatabase.CurrentUnitOfWork.GetNestedObject(databaseModelObject));
            }

            return tempCollection.AsReadOnly();
        } );

        extendedPropertyChangedEventHandler = new WeakEventHandler<PropertyChangedEventArgs>((sender, e) => {
            // Which property changed is ignored; any change stamps the local time, not UTC.
            iDatabaseModelObject_ForUpdates.UpdatedAt = DateTime.Now;
        });

        objectManipulationEventHandler = new WeakEventHandler<ObjectManipulationEventArgs>(HandledObjectManipulation);

        saveObjectManipulationEventHandler = new WeakEventHandler<ObjectManipulationEventArgs>((sender, e) => {
            if(ReferenceEquals(iDatabaseModelObject_ForUpdates, e.Object)) {
                // A save of an object the session still marks as new is reported as an insertion,
                // otherwise as an update.
                if(iDatabase.CurrentUnitOfWork.IsNewObject(iDatabaseModelObject_ForUpdates)) {
                    base.RaiseInserted(iDatabaseModelObject_ForUpdates);
                } else {
                    base.RaiseUpdated(iDatabaseModelObject_ForUpdates);
                }
            }
        });

        // Paired with the after-change handler below, this leaves UpdatedAt unstamped between the
        // provider's before-change and after-change events.
        historyEventDisableEventHandler = new WeakEventHandler<ValueEventArgs<IUnitOfWorkProvider>>((sender, e) => {
            NotificationReceiverClear();
        });

        historyEventReEnableEventHandler = new WeakEventHandler<ValueEventArgs<IUnitOfWorkProvider>>((sender, e) => {
            NotificationReceiverSet();
        });

        // Registration runs last because every handler above must exist before it is listened for.
        InitializeEvents();
    }

    private void InitializeEvents() {
        NotificationReceiverSet();

        // These listeners bind to the unit of work current at construction; a later
        // CurrentUnitOfWork is not followed.
        TypedWeakEventManager<SessionDeletionMonitor, Session>.RegisterListener(
            iDatabase.CurrentUnitOfWork, objectManipulationEventHandler);

        TypedWeakEventManager<SessionSaveHook, Session>.RegisterListener(
            iDatabase.CurrentUnitOfWork, saveObjectManipulationEventHandler);

        TypedWeakEventManager<BeforeChangeRelay, IUnitOfWorkProvider>.RegisterListener(
            GetUnitOfWorkProvider(), historyEventDisableEventHandler);

        TypedWeakEventManager<AfterChangeRelay, IUnitOfWorkProvider>.RegisterListener(
            GetUnitOfWorkProvider(), historyEventReEnableEventHandler);
    }

    private void NotificationReceiverSet() {
        TypedWeakEventManager<PropertyChangedSubscriber, INotifyPropertyChanged>.RegisterListener(iDatabaseModelObject_ForUpdates, extendedPropertyChangedEventHandler);
    }

    private void NotificationReceiverClear() {
        TypedWeakEventManager<PropertyChangedSubscriber, INotifyPropertyChanged>.UnregisterListener(iDatabaseModelObject_ForUpdates, extendedPropertyChangedEventHandler);
    }

    private void HandledObjectManipulation(object sender, ObjectManipulationEventArgs e)
    {
        // Only the tracked copy counts; deletions of other objects in the same session are
        // ignored.
        if(ReferenceEquals(e.Object, iDatabaseModelObject_ForUpdates)) {
            RaiseDeleted(iDatabaseModelObject_ForUpdates);
        }
    }

    /// <summary>
    /// This method raises no event itself; a Deleted event comes only through the session deletion
    /// listener.
    /// </summary>
    public override void DeleteSelectedItem()
    {
        // Deletes the nested copy from its session.
        iDatabaseModelObject_ForUpdates.DeleteFromSession();
    }

    public override T_modelType SelectedItem()
    {
        return iDatabaseModelObject_ForUpdates;
    }

    /// <summary>
    /// Returns nested copies rather than the repository's own objects, so edits share the unit of
    /// work of SelectedItem.
    /// </summary>
    public override ReadOnlyCollection<T_collectionType> GetChildren()
    {
        return cachedOtherObjects.Value;
    }

    /// <summary>
    /// Returns the same nested session as GetModel, typed for the base class.
    /// </summary>
    public override IUnitOfWorkProvider GetUnitOfWorkProvider()
    {
        return iDatabase;
    }

    public INestedSession GetModel()
    {
        return iDatabase;
    }
}
