// Stand-in for DevExpress XPO's persistent object base and collections (DevExpress.Xpo,
// DevExpress.Xpo.Helpers), written from the program's persistent classes and their callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo.Helpers
{
    public interface ISessionProvider
    {
        Session Session { get; }
    }
}

namespace DevExpress.Xpo
{
    public interface IXPSimpleObject : ISessionProvider
    {
        XPClassInfo ClassInfo { get; }
    }

    public enum ObjectChangeReason { Reset, PropertyChanged, BeginEdit, EndEdit, CancelEdit, Delete }

    public class ObjectChangeEventArgs : EventArgs
    {
        public ObjectChangeEventArgs(Session session, object theObject, ObjectChangeReason reason)
            : this(session, theObject, reason, null, null, null) { }

        public ObjectChangeEventArgs(Session session, object theObject, ObjectChangeReason reason, string propertyName, object oldValue, object newValue)
        {
            Session = session;
            Object = theObject;
            Reason = reason;
            PropertyName = propertyName;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public Session Session { get; }
        public object Object { get; }
        public ObjectChangeReason Reason { get; }
        public string PropertyName { get; }
        public object OldValue { get; }
        public object NewValue { get; }
    }

    public delegate void ObjectChangeEventHandler(object sender, ObjectChangeEventArgs e);

    /// <summary>
    /// Base of persistent objects. Objects created with <c>new T(session)</c> are new (AfterConstruction
    /// runs); objects read from the store are built while <see cref="IsLoading"/> and get OnLoaded.
    /// </summary>
    public abstract class PersistentBase : IXPSimpleObject, INotifyPropertyChanged
    {
        [ThreadStatic] internal static bool constructingForLoad;

        private readonly Dictionary<string, object> oldValues = new Dictionary<string, object>();
        private readonly Dictionary<string, XPBaseCollection> collections = new Dictionary<string, XPBaseCollection>();
        private Dictionary<string, object> propertyBag;

        protected PersistentBase(Session session)
        {
            if (session == null) throw new ArgumentNullException(nameof(session));
            Session = session;
            bool loading = constructingForLoad;
            constructingForLoad = false;
            IsLoading = loading;
            if (!loading) {
                session.RegisterNewObject(this);
                AfterConstruction();
            }
        }

        public Session Session { get; }

        private XPClassInfo classInfo;

        public XPClassInfo ClassInfo => classInfo ?? (classInfo = XPDictionary.Get(GetType()));

        public bool IsLoading { get; internal set; }

        public bool IsDeleted { get; internal set; }

        public bool IsInvalidated { get; internal set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public event ObjectChangeEventHandler Changed;

        public static FieldsClass Fields { get; } = new FieldsClass();

        /// <summary>Runs once, for new objects only.</summary>
        public virtual void AfterConstruction() { }

        protected virtual void OnLoaded() { }

        protected virtual void OnSaving() { }

        protected virtual void OnSaved() { }

        protected virtual void OnDeleting() { }

        protected virtual void OnDeleted() { }

        internal void CallOnLoaded() => OnLoaded();
        internal void CallOnSaving() => OnSaving();
        internal void CallOnSaved() => OnSaved();
        internal void CallOnDeleting() => OnDeleting();
        internal void CallOnDeleted() => OnDeleted();

        protected void OnChanged(string propertyName) => OnChanged(propertyName, null, null);

        protected virtual void OnChanged(string propertyName, object oldValue, object newValue)
        {
            RaisePropertyChangedEvent(propertyName);
            Changed?.Invoke(this, new ObjectChangeEventArgs(Session, this, ObjectChangeReason.PropertyChanged, propertyName, oldValue, newValue));
        }

        protected void RaisePropertyChangedEvent(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void TriggerObjectChanged(ObjectChangeEventArgs args)
        {
            Changed?.Invoke(this, args);
        }

        /// <summary>
        /// Stores the value; when it differs, marks the member modified in the session, keeps an
        /// association's other end in step and raises OnChanged. Returns whether it changed.
        /// </summary>
        protected bool SetPropertyValue<T>(string propertyName, ref T propertyValueHolder, T newValue)
        {
            if (EqualityComparer<T>.Default.Equals(propertyValueHolder, newValue)) return false;
            T oldValue = propertyValueHolder;
            propertyValueHolder = newValue;
            if (IsLoading) return true;
            var member = ClassInfo.GetMember(propertyName);
            if (member != null && member.ReferenceType != null) {
                if (oldValue is PersistentBase oldOwner) {
                    var other = member.GetAssociatedCollection(oldOwner.ClassInfo);
                    if (other != null) oldOwner.GetLoadedCollection(other.Name)?.InternalRemove(this);
                }
                if (newValue is PersistentBase newOwner) {
                    var other = member.GetAssociatedCollection(newOwner.ClassInfo);
                    if (other != null) newOwner.GetLoadedCollection(other.Name)?.InternalAdd(this);
                }
            }
            if (member == null || member.IsPersistent) Session.MarkChanged(this, propertyName, oldValue);
            OnChanged(propertyName, oldValue, newValue);
            return true;
        }

        protected bool SetPropertyValue<T>(string propertyName, T newValue)
        {
            if (propertyBag == null) propertyBag = new Dictionary<string, object>();
            object old;
            propertyBag.TryGetValue(propertyName, out old);
            T holder = old is T t ? t : default(T);
            bool changed = SetPropertyValue(propertyName, ref holder, newValue);
            propertyBag[propertyName] = holder;
            return changed;
        }

        protected T GetPropertyValue<T>(string propertyName)
        {
            object value;
            return propertyBag != null && propertyBag.TryGetValue(propertyName, out value) && value is T t ? t : default(T);
        }

        /// <summary>The live collection of a one-to-many association, or the list read through a ManyToManyAlias.</summary>
        protected IList<T> GetList<T>(string propertyName) => GetCollection<T>(propertyName);

        protected XPCollection<T> GetCollection<T>(string propertyName)
        {
            var member = ClassInfo.GetMember(propertyName);
            if (member == null) throw new InvalidOperationException(GetType().Name + " has no member " + propertyName);
            if (member.IsManyToManyAlias) {
                var alias = (ManyToManyAliasAttribute)member.GetAttributeInfo(typeof(ManyToManyAliasAttribute));
                var linksMember = ClassInfo.GetMember(alias.OneToManyCollectionName);
                var links = (IList)linksMember.GetValue(this);
                var reference = XPDictionary.Get(linksMember.ElementType).GetMember(alias.ReferenceInTheIntermediateTableName);
                var items = links.Cast<PersistentBase>()
                    .Select(link => reference.GetValue(link))
                    .Where(x => x != null).Distinct().Cast<T>();
                // Adding an object adds a link object to it; removing one deletes its link objects.
                return new XPCollection<T>(Session, items, item => {
                    var link = Activator.CreateInstance(linksMember.ElementType, Session);
                    links.Add(link);
                    reference.SetValue(link, item);
                }, item => Session.Delete(links.Cast<PersistentBase>().Where(link => Equals(reference.GetValue(link), item)).ToList()));
            }
            lock (collections) {
                XPBaseCollection collection;
                if (!collections.TryGetValue(propertyName, out collection)) {
                    collection = new XPCollection<T>(Session, this, member);
                    collections[propertyName] = collection;
                }
                return (XPCollection<T>)collection;
            }
        }

        /// <summary>The association collection of the member if it was read already, else null.</summary>
        internal XPBaseCollection GetLoadedCollection(string propertyName)
        {
            lock (collections) {
                XPBaseCollection collection;
                return collections.TryGetValue(propertyName, out collection) && collection.IsLoaded ? collection : null;
            }
        }

        internal bool IsMemberModified(string name) => oldValues.ContainsKey(name);

        internal IEnumerable<string> ModifiedMembers => oldValues.Keys;

        internal object GetOldMemberValue(XPMemberInfo member)
        {
            object value;
            return oldValues.TryGetValue(member.Name, out value) ? value : member.GetValue(this);
        }

        internal void RecordOldValue(string name, object value)
        {
            if (!oldValues.ContainsKey(name)) oldValues[name] = value;
        }

        internal void ClearModifications() => oldValues.Clear();

        /// <summary>Builds criteria property names, with a prefix when reached through a reference.</summary>
        public class FieldsClass
        {
            private readonly string propertyName;

            public FieldsClass() { }

            public FieldsClass(string propertyName) { this.propertyName = propertyName; }

            protected string GetNestedName(string propertyName) =>
                string.IsNullOrEmpty(this.propertyName) ? propertyName : this.propertyName + "." + propertyName;
        }
    }

    /// <summary>A collection of persistent objects: an association's live list, or a fixed set.</summary>
    public abstract class XPBaseCollection : IList
    {
        private readonly List<object> items = new List<object>();
        private readonly PersistentBase owner;
        private readonly XPMemberInfo member;
        private Func<IEnumerable<object>> loader;
        private readonly bool readOnly;
        private readonly Action<object> aliasAdd, aliasRemove;

        protected XPBaseCollection(Session session, PersistentBase owner, XPMemberInfo member)
        {
            Session = session;
            this.owner = owner;
            this.member = member;
        }

        protected XPBaseCollection(Session session, Func<IEnumerable<object>> loader, bool readOnly)
        {
            Session = session;
            this.loader = loader;
            this.readOnly = readOnly;
        }

        protected XPBaseCollection(Session session, Func<IEnumerable<object>> loader, Action<object> aliasAdd, Action<object> aliasRemove)
            : this(session, loader, false)
        {
            this.aliasAdd = aliasAdd;
            this.aliasRemove = aliasRemove;
        }

        public Session Session { get; }

        internal bool IsLoaded { get; private set; }

        protected List<object> Items
        {
            get {
                if (!IsLoaded) {
                    var loaded = owner != null ? Session.GetAssociationItems(owner, member) : loader();
                    items.Clear();
                    items.AddRange(loaded.Distinct());
                    loader = null;
                    IsLoaded = true;
                }
                return items;
            }
        }

        internal void InternalAdd(object item)
        {
            if (!Items.Contains(item)) items.Add(item);
        }

        internal void InternalRemove(object item) => Items.Remove(item);

        private XPMemberInfo OtherEnd => member?.GetAssociatedMember();

        /// <summary>Adds the object; for an association this sets the object's reference to the owner.</summary>
        public int BaseAdd(object newObject)
        {
            if (readOnly) throw new NotSupportedException("The collection is read-only.");
            if (aliasAdd != null && !Items.Contains(newObject)) aliasAdd(newObject);
            var other = OtherEnd;
            if (other != null) other.SetValue(newObject, owner);
            InternalAdd(newObject);
            return items.IndexOf(newObject);
        }

        /// <summary>Removes the object; for an association this clears the object's reference to the owner.</summary>
        public bool BaseRemove(object theObject)
        {
            if (readOnly) throw new NotSupportedException("The collection is read-only.");
            bool contained = Items.Contains(theObject);
            if (aliasRemove != null && contained) aliasRemove(theObject);
            var other = OtherEnd;
            if (other != null && ReferenceEquals(other.GetValue(theObject), owner)) other.SetValue(theObject, null);
            items.Remove(theObject);
            return contained;
        }

        public int Count => Items.Count;

        public bool IsReadOnly => readOnly;

        public bool IsFixedSize => false;

        public object SyncRoot => items;

        public bool IsSynchronized => false;

        object IList.this[int index]
        {
            get => Items[index];
            set => throw new NotSupportedException();
        }

        int IList.Add(object value) => BaseAdd(value);

        void IList.Clear()
        {
            foreach (var item in Items.ToList()) BaseRemove(item);
        }

        bool IList.Contains(object value) => Items.Contains(value);

        int IList.IndexOf(object value) => Items.IndexOf(value);

        void IList.Insert(int index, object value) => BaseAdd(value);

        void IList.Remove(object value) => BaseRemove(value);

        void IList.RemoveAt(int index) => BaseRemove(Items[index]);

        public void CopyTo(Array array, int index) => ((ICollection)Items).CopyTo(array, index);

        /// <summary>Enumerates a copy, so the collection may change while it is enumerated.</summary>
        public IEnumerator GetEnumerator() => Items.ToArray().GetEnumerator();
    }

    /// <summary>A typed collection of persistent objects.</summary>
    public class XPCollection<T> : XPBaseCollection, IList<T>
    {
        /// <summary>All objects of T in the session (uncommitted ones too) that fit the criteria.</summary>
        public XPCollection(Session session, CriteriaOperator criteria)
            : base(session, () => session.GetObjects(typeof(T), true).Where(o => session.Fits(o, criteria)).Cast<object>(), false) { }

        public XPCollection(Session session) : this(session, (CriteriaOperator)null) { }

        internal XPCollection(Session session, PersistentBase owner, XPMemberInfo member) : base(session, owner, member) { }

        internal XPCollection(Session session, IEnumerable<T> items) : base(session, () => items.Cast<object>().ToList(), true) { }

        internal XPCollection(Session session, IEnumerable<T> items, Action<object> aliasAdd, Action<object> aliasRemove)
            : base(session, () => items.Cast<object>().ToList(), aliasAdd, aliasRemove) { }

        public T this[int index]
        {
            get => (T)Items[index];
            set => throw new NotSupportedException();
        }

        public void Add(T item) => BaseAdd(item);

        public void Clear() => ((IList)this).Clear();

        public bool Contains(T item) => Items.Contains(item);

        public void CopyTo(T[] array, int arrayIndex) => Items.Cast<T>().ToList().CopyTo(array, arrayIndex);

        public int IndexOf(T item) => Items.IndexOf(item);

        public void Insert(int index, T item) => BaseAdd(item);

        public bool Remove(T item) => BaseRemove(item);

        public void RemoveAt(int index) => BaseRemove(Items[index]);

        IEnumerator<T> IEnumerable<T>.GetEnumerator() => Items.Cast<T>().ToList().GetEnumerator();
    }

    /// <summary>Sort order for a query; objects here come in key order.</summary>
    public class SortingCollection : List<object> { }
}
