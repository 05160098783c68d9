// Stand-in for DevExpress XPO's sessions and units of work (DevExpress.Xpo), written from the
// program's calls: an identity map per session, changes kept until CommitChanges writes them to
// the store (or, for a nested unit of work, into its parent).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo
{
    public class SessionManipulationEventArgs : EventArgs
    {
        public SessionManipulationEventArgs(Session session) { Session = session; }
        public Session Session { get; }
    }

    public delegate void SessionManipulationEventHandler(object sender, SessionManipulationEventArgs e);

    public class ObjectManipulationEventArgs : SessionManipulationEventArgs
    {
        public ObjectManipulationEventArgs(Session session, object theObject) : base(session) { Object = theObject; }
        public object Object { get; }
    }

    public delegate void ObjectManipulationEventHandler(object sender, ObjectManipulationEventArgs e);

    /// <summary>
    /// Holds the objects read from its store (one instance per key) and the objects created,
    /// changed and deleted in it until <see cref="CommitChanges"/>.
    /// </summary>
    public class Session : IDisposable
    {
        private readonly InMemoryDataStore store;
        private readonly Dictionary<long, PersistentBase> identityMap = new Dictionary<long, PersistentBase>();
        /// <summary>Every object of the session: loaded, mapped or new.</summary>
        internal readonly List<PersistentBase> instances = new List<PersistentBase>();
        internal readonly ObjectSet newObjects = new ObjectSet();
        internal readonly ObjectSet changedObjects = new ObjectSet();
        internal readonly ObjectSet deletedObjects = new ObjectSet();

        public Session() : this(XpoDefault.DataLayer) { }

        public Session(IDataLayer layer)
        {
            DataLayer = layer;
            Dictionary = layer?.Dictionary ?? XPDictionary.Default;
            store = (layer as SimpleDataLayer)?.Store;
        }

        public IDataLayer DataLayer { get; }

        public XPDictionary Dictionary { get; protected set; }

        public bool CaseSensitive => false;

        public bool TrackPropertiesModifications { get; set; }

        public bool IsDisposed { get; private set; }

        /// <summary>A unit of work is always in its transaction until committed.</summary>
        public virtual bool InTransaction => true;

        public event SessionManipulationEventHandler BeforeCommitTransaction;
        public event SessionManipulationEventHandler AfterCommitTransaction;
        public event SessionManipulationEventHandler AfterCommitNestedUnitOfWork;
        /// <summary>Raised on the first change after creation or the last commit.</summary>
        public event SessionManipulationEventHandler AfterBeginTrackingChanges;
        public event ObjectManipulationEventHandler ObjectSaving;
        public event ObjectManipulationEventHandler ObjectDeleting;

        internal void RaiseBeforeCommit() => BeforeCommitTransaction?.Invoke(this, new SessionManipulationEventArgs(this));
        internal void RaiseAfterCommit() => AfterCommitTransaction?.Invoke(this, new SessionManipulationEventArgs(this));
        internal void RaiseAfterCommitNested(Session nested) => AfterCommitNestedUnitOfWork?.Invoke(this, new SessionManipulationEventArgs(nested));
        protected void RaiseSaving(PersistentBase obj)
        {
            obj.CallOnSaving();
            ObjectSaving?.Invoke(this, new ObjectManipulationEventArgs(this, obj));
        }

        private bool HasChanges => newObjects.Count > 0 || changedObjects.Count > 0 || deletedObjects.Count > 0;

        // ---- metadata ----

        public XPClassInfo GetClassInfo(Type classType) => XPDictionary.Get(classType);

        public XPClassInfo GetClassInfo(object theObject) => XPDictionary.Get(theObject.GetType());

        public XPClassInfo GetClassInfo<T>() => XPDictionary.Get(typeof(T));

        public object GetKeyValue(object theObject) => KeyOf((PersistentBase)theObject);

        internal static long KeyOf(PersistentBase obj)
        {
            var key = obj.ClassInfo.KeyProperty;
            return key == null ? -1 : Convert.ToInt64(key.GetValue(obj));
        }

        // ---- objects of the session ----

        internal void RegisterNewObject(PersistentBase obj)
        {
            bool first = !HasChanges;
            instances.Add(obj);
            newObjects.Add(obj);
            if (first) AfterBeginTrackingChanges?.Invoke(this, new SessionManipulationEventArgs(this));
        }

        internal void MarkChanged(PersistentBase obj, string memberName, object oldValue)
        {
            if (obj.IsDeleted) return;
            bool first = !HasChanges;
            obj.RecordOldValue(memberName, oldValue);
            if (!newObjects.Contains(obj) && !changedObjects.Contains(obj)) changedObjects.Add(obj);
            if (first) AfterBeginTrackingChanges?.Invoke(this, new SessionManipulationEventArgs(this));
        }

        /// <summary>Builds an object of the class as read from storage: no AfterConstruction, not new.</summary>
        internal PersistentBase CreateLoadingObject(XPClassInfo classInfo)
        {
            PersistentBase.constructingForLoad = true;
            try {
                var obj = (PersistentBase)classInfo.CreateNewObject(this);
                instances.Add(obj);
                return obj;
            } finally {
                PersistentBase.constructingForLoad = false;
            }
        }

        public bool IsNewObject(object theObject) => newObjects.Contains((PersistentBase)theObject);

        /// <summary>Objects of the type (and its subclasses) the session sees, deleted ones left out.</summary>
        internal virtual IEnumerable<PersistentBase> GetObjects(Type type, bool inTransaction)
        {
            var result = new List<PersistentBase>();
            if (store != null) {
                foreach (var stored in store.GetAll(type)) {
                    if (stored.Deleted) continue;
                    var obj = Materialize(stored);
                    if (!obj.IsDeleted) result.Add(obj);
                }
            }
            if (inTransaction) result.AddRange(newObjects.Where(o => type.IsInstanceOfType(o) && !o.IsDeleted));
            return result;
        }

        internal bool Fits(object obj, CriteriaOperator criteria)
        {
            if (ReferenceEquals(criteria, null)) return true;
            var evaluator = new ExpressionEvaluator(new EvaluatorContextDescriptor(obj.GetType()), criteria, CaseSensitive, Dictionary.CustomFunctionOperators);
            return evaluator.Fit(obj);
        }

        public T GetObjectByKey<T>(object id) => (T)GetObjectByKey(GetClassInfo(typeof(T)), id);

        public object GetObjectByKey(XPClassInfo classInfo, object id)
        {
            if (id == null) return null;
            var obj = LoadByKey(Convert.ToInt64(id));
            return obj != null && !obj.IsDeleted && classInfo.ClassType.IsInstanceOfType(obj) ? obj : null;
        }

        public ICollection GetObjectsByKey(XPClassInfo classInfo, ICollection idCollection, bool alwaysGetFromDb)
        {
            var result = new ArrayList();
            foreach (var id in idCollection) {
                var obj = GetObjectByKey(classInfo, id);
                if (obj == null) continue;
                if (alwaysGetFromDb) Reload(obj);
                result.Add(obj);
            }
            return result;
        }

        /// <summary>Objects of the class that fit the criteria, including those created or changed here and not yet committed.</summary>
        public ICollection GetObjectsInTransaction(XPClassInfo classInfo, CriteriaOperator criteria, SortingCollection sorting, int skipSelectedRecords, int topSelectedRecords, bool selectDeleted)
        {
            IEnumerable<PersistentBase> objects = GetObjects(classInfo.ClassType, true).Where(o => Fits(o, criteria));
            if (skipSelectedRecords > 0) objects = objects.Skip(skipSelectedRecords);
            if (topSelectedRecords > 0) objects = objects.Take(topSelectedRecords);
            return new ArrayList(objects.ToList());
        }

        public XPQuery<T> Query<T>() => new XPQuery<T>(this);

        /// <summary>Objects are all in memory already: nothing to fetch.</summary>
        public void PreFetch<T>(IEnumerable<T> objects, params string[] propertyPaths) { }

        internal virtual PersistentBase LoadByKey(long key)
        {
            PersistentBase obj;
            if (identityMap.TryGetValue(key, out obj)) return obj;
            var stored = store?.Get(key);
            return stored == null ? null : Materialize(stored);
        }

        /// <summary>The session's instance of a stored object, read on first use.</summary>
        private PersistentBase Materialize(StoredObject stored)
        {
            PersistentBase obj;
            if (identityMap.TryGetValue(stored.Key, out obj)) return obj;
            obj = CreateLoadingObject(XPDictionary.Get(stored.ClassType));
            identityMap[stored.Key] = obj;
            Apply(obj, stored);
            obj.IsDeleted = stored.Deleted;
            obj.CallOnLoaded();
            return obj;
        }

        private void Apply(PersistentBase obj, StoredObject stored)
        {
            obj.IsLoading = true;
            try {
                foreach (var member in obj.ClassInfo.PersistentProperties) {
                    object value;
                    if (!stored.Values.TryGetValue(member.Name, out value)) continue;
                    if (value is StoredReference reference) value = LoadByKey(reference.Key);
                    else if (member.Converter != null) value = member.Converter.ConvertFromStorageType(value);
                    member.SetValue(obj, value);
                }
            } finally {
                obj.IsLoading = false;
            }
            obj.ClearModifications();
        }

        /// <summary>The current items of an association collection: every object of the session whose reference is the owner.</summary>
        internal IEnumerable<object> GetAssociationItems(PersistentBase owner, XPMemberInfo collectionMember)
        {
            var reference = collectionMember.GetAssociatedMember();
            if (reference == null) return Enumerable.Empty<object>();
            LoadAssociationCandidates(owner, collectionMember, reference);
            return instances.ToList().Where(o => !o.IsDeleted && collectionMember.ElementType.IsInstanceOfType(o)
                && ReferenceEquals(reference.GetValue(o), owner)).Cast<object>();
        }

        internal virtual void LoadAssociationCandidates(PersistentBase owner, XPMemberInfo collectionMember, XPMemberInfo reference)
        {
            if (store == null || newObjects.Contains(owner)) return;
            long key = KeyOf(owner);
            foreach (var stored in store.GetAll(collectionMember.ElementType)) {
                object value;
                if (!stored.Deleted && stored.Values.TryGetValue(reference.Name, out value) && value is StoredReference r && r.Key == key) Materialize(stored);
            }
        }

        // ---- changes ----

        /// <summary>Marks the object to be saved on commit (again, after RemoveFromSaveList).</summary>
        public void Save(object theObject)
        {
            var obj = (PersistentBase)theObject;
            if (obj.IsDeleted || newObjects.Contains(obj) || changedObjects.Contains(obj)) return;
            if (KeyOf(obj) < 0 && !identityMap.ContainsValue(obj) && !IsMapped(obj)) newObjects.Add(obj); else changedObjects.Add(obj);
        }

        internal virtual bool IsMapped(PersistentBase obj) => false;

        /// <summary>The object is left out of the next commit.</summary>
        public void RemoveFromSaveList(object theObject)
        {
            newObjects.Remove((PersistentBase)theObject);
            changedObjects.Remove((PersistentBase)theObject);
        }

        public void Delete(ICollection objects) => Delete((IEnumerable)objects);

        public void Delete(IEnumerable objects)
        {
            foreach (var obj in objects.Cast<object>().ToList()) Delete(obj);
        }

        /// <summary>
        /// Deletes the object and its aggregated parts: they leave their associations and queries
        /// at once and the store on commit (kept hidden until purged under deferred deletion).
        /// </summary>
        public void Delete(object theObject)
        {
            if (theObject is IEnumerable many && !(theObject is PersistentBase)) { Delete(many); return; }
            var obj = (PersistentBase)theObject;
            if (obj == null || obj.IsDeleted) return;
            bool first = !HasChanges;
            ObjectDeleting?.Invoke(this, new ObjectManipulationEventArgs(this, obj));
            obj.CallOnDeleting();
            obj.IsDeleted = true;
            foreach (var member in obj.ClassInfo.Members) {
                if (!member.IsAggregated) continue;
                if (member.IsAssociationList) {
                    foreach (var item in ((IEnumerable)member.GetValue(obj)).Cast<object>().ToList()) Delete(item);
                } else if (member.ReferenceType != null) {
                    Delete(member.GetValue(obj));
                }
            }
            foreach (var member in obj.ClassInfo.PersistentProperties) {
                var owner = member.ReferenceType != null ? member.GetValue(obj) as PersistentBase : null;
                var other = owner != null ? member.GetAssociatedCollection(owner.ClassInfo) : null;
                if (other != null) owner.GetLoadedCollection(other.Name)?.InternalRemove(obj);
            }
            changedObjects.Remove(obj);
            if (!newObjects.Remove(obj)) deletedObjects.Add(obj);
            obj.CallOnDeleted();
            if (first) AfterBeginTrackingChanges?.Invoke(this, new SessionManipulationEventArgs(this));
        }

        /// <summary>Reads the object's stored state again, dropping its uncommitted changes.</summary>
        public virtual void Reload(object theObject)
        {
            var obj = (PersistentBase)theObject;
            var stored = store?.Get(KeyOf(obj));
            if (stored == null) return;
            Apply(obj, stored);
            changedObjects.Remove(obj);
            if (deletedObjects.Remove(obj)) obj.IsDeleted = stored.Deleted;
        }

        /// <summary>Removes the objects kept hidden by deferred deletion from the store.</summary>
        public void PurgeDeletedObjects() => store?.PurgeDeleted();

        public void UpdateSchema() { }

        public void CreateObjectTypeRecords() { }

        public NestedUnitOfWork BeginNestedUnitOfWork() => new NestedUnitOfWork(this);

        public virtual void CommitChanges()
        {
            RaiseBeforeCommit();
            foreach (var obj in newObjects.Concat(changedObjects).ToList()) RaiseSaving(obj);
            // A changed object with no key was taken off the save list while new: it stays unsaved.
            var saved = newObjects.Concat(changedObjects.Where(o => KeyOf(o) >= 0)).Where(o => !o.IsDeleted).Distinct().ToList();
            foreach (var obj in newObjects.ToList()) {
                if (obj.IsDeleted) continue;
                long key = store.NextKey();
                obj.ClassInfo.KeyProperty.SetValue(obj, key);
                identityMap[key] = obj;
            }
            foreach (var obj in saved) {
                var values = new Dictionary<string, object>();
                foreach (var member in obj.ClassInfo.PersistentProperties) {
                    var value = member.GetValue(obj);
                    if (value is PersistentBase reference) {
                        long key = KeyOf(reference);
                        value = key >= 0 ? new StoredReference(key) : null;
                    } else if (member.Converter != null) {
                        // Stored as the converter gives it; read back through it.
                        value = member.Converter.ConvertToStorageType(value);
                    }
                    values[member.Name] = value;
                }
                store.Write(new StoredObject(obj.GetType(), KeyOf(obj), values));
            }
            foreach (var obj in deletedObjects) store.Delete(KeyOf(obj), obj.ClassInfo.IsDeferredDeletion);
            newObjects.Clear();
            changedObjects.Clear();
            deletedObjects.Clear();
            foreach (var obj in saved) obj.ClearModifications();
            foreach (var obj in saved) obj.CallOnSaved();
            RaiseAfterCommit();
        }

        public void Dispose()
        {
            IsDisposed = true;
        }
    }

    /// <summary>Objects in the order they were added, each once.</summary>
    internal sealed class ObjectSet : IEnumerable<PersistentBase>
    {
        private readonly List<PersistentBase> list = new List<PersistentBase>();
        private readonly HashSet<PersistentBase> set = new HashSet<PersistentBase>();

        public int Count => list.Count;

        public bool Contains(PersistentBase obj) => set.Contains(obj);

        public void Add(PersistentBase obj)
        {
            if (set.Add(obj)) list.Add(obj);
        }

        public bool Remove(PersistentBase obj) => set.Remove(obj) && list.Remove(obj);

        public void Clear()
        {
            list.Clear();
            set.Clear();
        }

        public IEnumerator<PersistentBase> GetEnumerator() => list.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class UnitOfWork : Session
    {
        public UnitOfWork() { }

        public UnitOfWork(IDataLayer layer) : base(layer) { }

        internal UnitOfWork(Session parent, bool nested) : base((IDataLayer)null) { }
    }

    /// <summary>
    /// A unit of work over another session: it holds its own copies of the parent's objects, and
    /// CommitChanges writes its changes into the parent only.
    /// </summary>
    public class NestedUnitOfWork : UnitOfWork
    {
        private readonly Dictionary<PersistentBase, PersistentBase> parentToNested = new Dictionary<PersistentBase, PersistentBase>();
        private readonly Dictionary<PersistentBase, PersistentBase> nestedToParent = new Dictionary<PersistentBase, PersistentBase>();

        internal NestedUnitOfWork(Session parent) : base(parent, true)
        {
            Parent = parent;
            Dictionary = parent.Dictionary;
            TrackPropertiesModifications = parent.TrackPropertiesModifications;
        }

        public Session Parent { get; }

        public T GetNestedObject<T>(T obj) => (T)GetNestedObject((object)obj);

        /// <summary>This unit's copy of an object of the parent session (or of a session above it).</summary>
        public object GetNestedObject(object obj)
        {
            var source = obj as PersistentBase;
            if (source == null || source.Session == this) return obj;
            if (source.Session != Parent) {
                var parentNested = Parent as NestedUnitOfWork;
                if (parentNested == null) throw new InvalidOperationException("The object belongs to another session.");
                source = (PersistentBase)parentNested.GetNestedObject(source);
            }
            PersistentBase copy;
            if (parentToNested.TryGetValue(source, out copy)) return copy;
            copy = CreateLoadingObject(source.ClassInfo);
            parentToNested[source] = copy;
            nestedToParent[copy] = source;
            copy.IsLoading = true;
            try {
                foreach (var member in source.ClassInfo.PersistentProperties) {
                    var value = member.GetValue(source);
                    if (member.ReferenceType != null) value = GetNestedObject(value);
                    member.SetValue(copy, value);
                }
            } finally {
                copy.IsLoading = false;
            }
            copy.IsDeleted = source.IsDeleted;
            copy.CallOnLoaded();
            return copy;
        }

        public T GetParentObject<T>(T obj) => (T)GetParentObject((object)obj);

        /// <summary>The parent session's object this unit's object stands for; null for one created here and not yet committed.</summary>
        public object GetParentObject(object obj)
        {
            var source = obj as PersistentBase;
            if (source == null || source.Session == Parent) return obj;
            PersistentBase parent;
            return nestedToParent.TryGetValue(source, out parent) ? parent : null;
        }

        internal override bool IsMapped(PersistentBase obj) => nestedToParent.ContainsKey(obj);

        internal override IEnumerable<PersistentBase> GetObjects(Type type, bool inTransaction)
        {
            var result = Parent.GetObjects(type, true).Select(o => (PersistentBase)GetNestedObject(o)).Where(o => !o.IsDeleted).ToList();
            if (inTransaction) result.AddRange(newObjects.Where(o => type.IsInstanceOfType(o) && !o.IsDeleted));
            return result;
        }

        internal override PersistentBase LoadByKey(long key)
        {
            var parentObject = Parent.LoadByKey(key);
            return parentObject == null ? null : (PersistentBase)GetNestedObject(parentObject);
        }

        internal override void LoadAssociationCandidates(PersistentBase owner, XPMemberInfo collectionMember, XPMemberInfo reference)
        {
            PersistentBase parentOwner;
            if (!nestedToParent.TryGetValue(owner, out parentOwner)) return;
            foreach (var item in ((IEnumerable)collectionMember.GetValue(parentOwner)).Cast<object>().ToList()) GetNestedObject(item);
        }

        public override void Reload(object theObject)
        {
            var obj = (PersistentBase)theObject;
            PersistentBase source;
            if (!nestedToParent.TryGetValue(obj, out source)) return;
            obj.IsLoading = true;
            try {
                foreach (var member in source.ClassInfo.PersistentProperties) {
                    var value = member.GetValue(source);
                    if (member.ReferenceType != null) value = GetNestedObject(value);
                    member.SetValue(obj, value);
                }
            } finally {
                obj.IsLoading = false;
            }
            obj.ClearModifications();
            changedObjects.Remove(obj);
            if (deletedObjects.Remove(obj)) obj.IsDeleted = source.IsDeleted;
        }

        private object ToParent(object value)
        {
            var obj = value as PersistentBase;
            if (obj == null) return value;
            if (obj.Session != this) return obj;
            PersistentBase parent;
            return nestedToParent.TryGetValue(obj, out parent) ? parent : null;
        }

        /// <summary>Writes the new, changed and deleted objects into the parent session.</summary>
        public override void CommitChanges()
        {
            RaiseBeforeCommit();
            foreach (var obj in newObjects.Concat(changedObjects).ToList()) RaiseSaving(obj);
            var created = newObjects.Where(o => !o.IsDeleted).ToList();
            var changed = changedObjects.Where(o => !o.IsDeleted).ToList();
            var deleted = deletedObjects.ToList();
            foreach (var obj in created) {
                var parent = Parent.CreateLoadingObject(obj.ClassInfo);
                parent.IsLoading = false;
                Parent.instances.Remove(parent);
                Parent.RegisterNewObject(parent);
                nestedToParent[obj] = parent;
                parentToNested[parent] = obj;
            }
            foreach (var obj in created) {
                foreach (var member in obj.ClassInfo.PersistentProperties) {
                    if (member.IsKey) continue;
                    member.SetValue(nestedToParent[obj], ToParent(member.GetValue(obj)));
                }
            }
            foreach (var obj in changed) {
                PersistentBase parent;
                if (!nestedToParent.TryGetValue(obj, out parent)) continue;
                foreach (var name in obj.ModifiedMembers.ToList()) {
                    var member = obj.ClassInfo.GetMember(name);
                    if (member != null && member.IsPersistent && !member.IsKey) member.SetValue(parent, ToParent(member.GetValue(obj)));
                }
            }
            foreach (var obj in deleted) {
                PersistentBase parent;
                if (nestedToParent.TryGetValue(obj, out parent)) Parent.Delete(parent);
            }
            newObjects.Clear();
            changedObjects.Clear();
            deletedObjects.Clear();
            foreach (var obj in created.Concat(changed)) obj.ClearModifications();
            RaiseAfterCommit();
            Parent.RaiseAfterCommitNested(this);
        }
    }
}
