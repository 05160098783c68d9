/*
 * Tracks which reload messages a data source needs to send after repository edits, and sends them
 * through the message bus when a tracked session reports a change. BindRefresh attaches handlers
 * to a repository's delete, insert and change events and tracks that repository's unit of work.
 * Each handler adds message types and key arrays to pendingRefreshes. When the tracked session
 * signals a change while notifications are on, FlushRefreshes publishes everything queued and
 * empties the queue. Incoming bus messages also reach OnRelevantChange, but only for types
 * recorded by RegisterWeakListener.
 */
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel;
using System;
using System.Collections.Generic;
using Views;

public abstract class DataSourceBase : ContextScopeBase
{
    private readonly IUnitOfWorkProvider unitOfWorkProvider;
    private readonly WeakEventHandler<MessageEventArgs> messageListener;
    private readonly HashSet<ReloadRequestType> subscribedMessages;
    private readonly NestedSessionTracker sessionTracker;
    private readonly PropertyDependencyTree<ReloadRequestType, string[]> pendingRefreshes;
    /// <summary>
    /// Starts true in the constructor. While false, change signals from the session tracker leave
    /// queued refreshes in place until a later signal arrives with notifications back on.
    /// </summary>
    private bool notificationsEnabled;
    /// <summary>
    /// When false, RegisterWeakListener still records message types but never subscribes to the
    /// bus, so OnMessageReceived is not reached through it.
    /// </summary>
    private readonly bool subscribeToMessages;

    private readonly ILogWriter logWriter;
    private EventHandler changed;

    public abstract void OnRelevantChange();

    protected DataSourceBase(IUnitOfWorkProvider provider, bool subscribe)
    {
        logWriter = new FileLabelFormatter();
        unitOfWorkProvider = provider;
        subscribeToMessages = subscribe;
        subscribedMessages = new HashSet<ReloadRequestType>();
        messageListener = new WeakEventHandler<MessageEventArgs>(OnMessageReceived);
        sessionTracker = new NestedSessionTracker();
        // The handler reads notificationsEnabled at the time the signal arrives, not its value
        // here, so later SetNotificationsEnabled calls take effect.
        sessionTracker.AddChangedHandler(delegate(object sender, EventArgs args)
        {
            if (notificationsEnabled)
                FlushRefreshes();
        });
        pendingRefreshes = new PropertyDependencyTree<ReloadRequestType, string[]>();
        notificationsEnabled = true;
    }

    public IUnitOfWorkProvider GetUnitOfWorkProvider()
    {
        return unitOfWorkProvider;
    }

    protected ILogWriter GetLogWriter()
    {
        return logWriter;
    }

    protected T GetModelObject<T>(T obj) where T : ModelObjectBase
    {
        return GetModelObject(GetUnitOfWorkProvider().GetUnitOfWork(), obj);
    }

    protected T GetModelObject<T>(ModelKey<T> key) where T : ModelObjectBase
    {
        return GetModelObject(GetUnitOfWorkProvider().GetUnitOfWork(), key);
    }

    protected static T GetModelObject<T>(UnitOfWork unitOfWork, ModelKey<T> key) where T : ModelObjectBase
    {
        return unitOfWork.GetObjectByKey<T>(key.Oid);
    }

    /// <summary>
    /// With obj loaded in session S: the same unit of work returns obj itself; a nested unit whose
    /// Parent is S maps obj through GetNestedObject; any other unit reloads it by Oid.
    /// </summary>
    protected static T GetModelObject<T>(UnitOfWork unitOfWork, T obj) where T : ModelObjectBase
    {
        if (unitOfWork == obj.UnitOfWork)
            return obj;
        var nestedUnitOfWork = unitOfWork as NestedUnitOfWork;
        if (nestedUnitOfWork != null && nestedUnitOfWork.Parent == obj.Session)
            return nestedUnitOfWork.GetNestedObject(obj);
        return unitOfWork.GetObjectByKey<T>(obj.Oid);
    }

    public void AddChangedHandler(EventHandler handler)
    {
        EventHandler current = changed;
        EventHandler original;
        do
        {
            original = current;
            EventHandler combined = (EventHandler)Delegate.Combine(original, handler);
            current = System.Threading.Interlocked.CompareExchange(ref changed, combined, original);
        }
        while (current != original);
    }

    public void RemoveChangedHandler(EventHandler handler)
    {
        EventHandler current = changed;
        EventHandler original;
        do
        {
            original = current;
            EventHandler remaining = (EventHandler)Delegate.Remove(original, handler);
            current = System.Threading.Interlocked.CompareExchange(ref changed, remaining, original);
        }
        while (current != original);
    }

    /// <summary>
    /// Does nothing when no handler is attached.
    /// </summary>
    protected void RaiseChanged(object sender, EventArgs e)
    {
        if (changed != null)
            changed(sender, e);
    }

    public void SetNotificationsEnabled(bool enabled)
    {
        notificationsEnabled = enabled;
    }

    /// <summary>
    /// Skips the message if it is already queued, so repeat calls before a flush add nothing.
    /// </summary>
    protected void MarkForRefresh(ReloadRequestType message)
    {
        QueueRefresh(true, new string[0], message);
    }

    protected void RegisterWeakListener(ReloadRequestType message)
    {
        if (subscribeToMessages)
            MessageBus.GetInstance().Subscribe(message, GetContext(), messageListener, false);
        // Recorded even when not subscribing, so the filter in OnMessageReceived matches what was
        // requested.
        subscribedMessages.Add(message);
    }

    private void OnMessageReceived(object sender, MessageEventArgs e)
    {
        if (subscribedMessages.Contains(e.Message))
            OnRelevantChange();
    }

    /// <summary>
    /// Any delete, insert or change queues every listed message with an empty key set, and only the
    /// first queuing per message counts until a flush.
    /// </summary>
    protected void BindRefresh<T>(IObjectRepository<T> repository, params ReloadRequestType[] messages) where T : ModelObjectBase
    {
        EventHandler<ValueEventArgs<T>> handler = CreateRefreshHandler<T>(messages);
        repository.AddItemDeletedHandler(handler);
        repository.AddItemInsertedHandler(handler);
        repository.AddItemChangedHandler(handler);
        // Tracking the repository's current unit of work is what lets its change signals trigger
        // FlushRefreshes.
        sessionTracker.TrackSession(repository.GetUnitOfWorkProvider().GetUnitOfWork());
    }

    /// <summary>
    /// configure edits a fresh rule set. The primary, secondary and tertiary predicates gate delete,
    /// insert and change events respectively, and the key selector supplies the keys to publish.
    /// </summary>
    protected void BindRefresh<T>(IObjectRepository<T> repository, Action<RecordRuleSet<T>> configure, params ReloadRequestType[] messages) where T : ModelObjectBase
    {
        // A fresh rule set passes every item and yields empty keys, so an empty configure behaves
        // like the simpler overload.
        var rules = new RecordRuleSet<T>();
        configure(rules);
        // The rule set's enabled flag becomes skipExisting. Turning it off lets each event call
        // Add again for a message that is already queued.
        repository.AddItemDeletedHandler(CreateRefreshHandler<T>(rules.IsEnabled(), rules.GetKeySelector(), rules.GetPrimaryPredicate(), messages));
        repository.AddItemInsertedHandler(CreateRefreshHandler<T>(rules.IsEnabled(), rules.GetKeySelector(), rules.GetSecondaryPredicate(), messages));
        repository.AddItemChangedHandler(CreateRefreshHandler<T>(rules.IsEnabled(), rules.GetKeySelector(), rules.GetTertiaryPredicate(), messages));
        sessionTracker.TrackSession(repository.GetUnitOfWorkProvider().GetUnitOfWork());
    }

    private EventHandler<ValueEventArgs<T>> CreateRefreshHandler<T>(bool skipExisting, Func<T, string[]> keySelector, Func<T, bool> filter, params ReloadRequestType[] messages) where T : ModelObjectBase
    {
        return delegate(object sender, ValueEventArgs<T> e)
        {
            // filter and keySelector both receive the same event value. Keys are computed only
            // when the filter passes.
            if (filter(e.GetValue()))
                QueueRefresh(skipExisting, keySelector(e.GetValue()), messages);
        };
    }

    private EventHandler<ValueEventArgs<T>> CreateRefreshHandler<T>(params ReloadRequestType[] messages) where T : ModelObjectBase
    {
        return delegate(object sender, ValueEventArgs<T> e)
        {
            QueueRefresh(true, new string[0], messages);
        };
    }

    private void QueueRefresh(bool skipExisting, string[] keys, params ReloadRequestType[] messages)
    {
        // With messages A and B, where A is already queued and skipExisting is true, only B is
        // added.
        foreach (ReloadRequestType message in messages)
            if (!(skipExisting && pendingRefreshes.ContainsKey(message)))
                pendingRefreshes.Add(message, keys);
    }

    private void FlushRefreshes()
    {
        // Each item stored under a message type becomes a separate Publish call with that type and
        // the item as its keys.
        foreach (var entry in pendingRefreshes)
        {
            foreach (var keys in entry.Value)
                MessageBus.GetInstance().Publish(GetContext(), entry.Key, keys);
        }
        // Cleared only after every queued entry is published, so the next batch starts empty.
        pendingRefreshes.Clear();
    }

    /// <summary>
    /// Holds the per-binding settings. BindRefresh reads each getter once, after configure returns,
    /// so setters called later do not affect handlers already created.
    /// </summary>
    protected sealed class RecordRuleSet<T> where T : ModelObjectBase
    {
        private bool enabled;
        private Func<T, string[]> keySelector;
        private Func<T, bool> primaryPredicate;
        private Func<T, bool> secondaryPredicate;
        private Func<T, bool> tertiaryPredicate;

        public RecordRuleSet()
        {
            SetEnabled(true);
            SetKeySelector(item => new string[0]);
            SetPrimaryPredicate(item => true);
            SetSecondaryPredicate(item => true);
            SetTertiaryPredicate(item => true);
        }

        public bool IsEnabled()
        {
            return enabled;
        }

        public void SetEnabled(bool value)
        {
            enabled = value;
        }

        public Func<T, string[]> GetKeySelector()
        {
            return keySelector;
        }

        public void SetKeySelector(Func<T, string[]> value)
        {
            keySelector = value;
        }

        public Func<T, bool> GetPrimaryPredicate()
        {
            return primaryPredicate;
        }

        public void SetPrimaryPredicate(Func<T, bool> value)
        {
            primaryPredicate = value;
        }

        public Func<T, bool> GetSecondaryPredicate()
        {
            return secondaryPredicate;
        }

        public void SetSecondaryPredicate(Func<T, bool> value)
        {
            secondaryPredicate = value;
        }

        public Func<T, bool> GetTertiaryPredicate()
        {
            return tertiaryPredicate;
        }

        public void SetTertiaryPredicate(Func<T, bool> value)
        {
            tertiaryPredicate = value;
        }
    }
}
