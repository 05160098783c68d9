using System;
using System.ComponentModel;
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel;

/// <summary>
/// Watches one model object: stamps UpdatedAt on every property change and reports inserted,
/// changed or deleted records from session save events.
/// </summary>
public sealed class ModelObjectObserver<T> : ModelEventSource<T> where T : ModelObjectBase, INotifyPropertyChanged {
    private readonly IUnitOfWorkProvider _model;
    private readonly T _modelObject;
    private readonly WeakEventHandler<PropertyChangedEventArgs> _propertyChangedEventHandler;
    private readonly WeakEventHandler<ObjectManipulationEventArgs> _deletingEventHandler;
    private readonly WeakEventHandler<ObjectManipulationEventArgs> _savedEventHandler;
    private readonly WeakEventHandler<ValueEventArgs<IUnitOfWorkProvider>> _detachRequestedEventHandler;
    private readonly WeakEventHandler<ValueEventArgs<IUnitOfWorkProvider>> _attachRequestedEventHandler;

    public ModelObjectObserver(IUnitOfWorkProvider model, T modelObject) {
        _model = model;
        _modelObject = modelObject;
        // Every PropertyChanged, including ones on UpdatedAt itself, resets the stamp to local
        // time.
        _propertyChangedEventHandler = new WeakEventHandler<PropertyChangedEventArgs>((o, args) => {
            _modelObject.UpdatedAt = DateTime.Now;
        });

        _deletingEventHandler = new WeakEventHandler<ObjectManipulationEventArgs>(OnObjectDeleting);
        _savedEventHandler = new WeakEventHandler<ObjectManipulationEventArgs>((sender, e) => {
            // Session events fire for every object in the session, so only this observer's object
            // is handled.
            if(_modelObject != e.Object) {
                return;
            }

            // An object still new in the session at this point is reported as inserted; any other
            // saved object is reported as changed.
            if(_model.GetUnitOfWork().IsNewObject(_modelObject)) {
                RaiseInserted(_modelObject);
                return;
            }

            RaiseChanged(_modelObject);
        });

        _detachRequestedEventHandler = new WeakEventHandler<ValueEventArgs<IUnitOfWorkProvider>>(OnDetachRequested);
        _attachRequestedEventHandler = new WeakEventHandler<ValueEventArgs<IUnitOfWorkProvider>>(OnAttachRequested);

        // Handlers are built before attaching so no event can reach a null handler.
        AttachEventHandlers();
    }

    private void AttachEventHandlers() {
        AttachEventHandlerOnPropertyChangedEvent();
        // Session listeners are registered against the session current at construction; a later
        // session from the provider is not subscribed.
        TypedWeakEventManager<SessionDeletionMonitor, Session>.RegisterListener(GetUnitOfWorkProvider().GetUnitOfWork(), _deletingEventHandler);
        TypedWeakEventManager<SessionSaveHook, Session>.RegisterListener(GetUnitOfWorkProvider().GetUnitOfWork(), _savedEventHandler);
        // Detach and attach requests only toggle the PropertyChanged subscription, so session
        // events keep arriving while detached.
        TypedWeakEventManager<BeforeChangeRelay, IUnitOfWorkProvider>.RegisterListener(GetUnitOfWorkProvider(), _detachRequestedEventHandler);
        TypedWeakEventManager<AfterChangeRelay, IUnitOfWorkProvider>.RegisterListener(GetUnitOfWorkProvider(), _attachRequestedEventHandler);
    }

    private void AttachEventHandlerOnPropertyChangedEvent() {
        TypedWeakEventManager<PropertyChangedSubscriber, INotifyPropertyChanged>.RegisterListener(_modelObject, _propertyChangedEventHandler);
    }

    private void DetachEventHandlerOnPropertyChangedEvent() {
        TypedWeakEventManager<PropertyChangedSubscriber, INotifyPropertyChanged>.UnregisterListener(_modelObject, _propertyChangedEventHandler);
    }

    private void OnObjectDeleting(object sender, ObjectManipulationEventArgs args) {
        if(_modelObject != args.Object) {
            return;
        }

        RaiseDeleted(_modelObject);
    }

    private void OnDetachRequested(object sender, ValueEventArgs<IUnitOfWorkProvider> args) {
        DetachEventHandlerOnPropertyChangedEvent();
    }

    private void OnAttachRequested(object sender, ValueEventArgs<IUnitOfWorkProvider> args) {
        AttachEventHandlerOnPropertyChangedEvent();
    }

    public override void DeleteSelectedItem() {
        // Deletes the observed object from its session.
        _modelObject.DeleteFromSession();
    }

    public override T SelectedItem() {
        return _modelObject;
    }

    public override IUnitOfWorkProvider GetUnitOfWorkProvider() {
        return _model;
    }
}
