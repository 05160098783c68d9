// Stand-in for DevExpress XPO's data layers and connection providers (DevExpress.Xpo,
// DevExpress.Xpo.DB, DevExpress.Xpo.DB.Helpers), written from the program's calls: an in-memory
// store, one per connection string, kept while the process runs, stands in for the database.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo.DB
{
    public enum AutoCreateOption { DatabaseAndSchema, SchemaOnly, None, SchemaAlreadyExists }

    /// <summary>Where a data layer keeps its objects.</summary>
    public interface IDataStore
    {
        AutoCreateOption AutoCreateOption { get; }
    }
}

namespace DevExpress.Xpo.DB.Helpers
{
    /// <summary>Reads and edits the <c>name=value;</c> parts of a connection string.</summary>
    public class ConnectionStringParser
    {
        private readonly List<KeyValuePair<string, string>> parts = new List<KeyValuePair<string, string>>();

        public ConnectionStringParser(string connectionString)
        {
            foreach (var part in (connectionString ?? string.Empty).Split(';')) {
                if (part.Trim().Length == 0) continue;
                int eq = part.IndexOf('=');
                parts.Add(eq < 0
                    ? new KeyValuePair<string, string>(part.Trim(), string.Empty)
                    : new KeyValuePair<string, string>(part.Substring(0, eq).Trim(), part.Substring(eq + 1).Trim()));
            }
        }

        public void UpdatePartByName(string partName, string partValue)
        {
            int index = parts.FindIndex(p => string.Equals(p.Key, partName, StringComparison.OrdinalIgnoreCase));
            var part = new KeyValuePair<string, string>(partName, partValue);
            if (index < 0) parts.Add(part); else parts[index] = part;
        }

        public string GetConnectionString() => string.Join(";", parts.Select(p => p.Key + "=" + p.Value));
    }
}

namespace DevExpress.Xpo
{
    public interface IDataLayer : IDisposable
    {
        XPDictionary Dictionary { get; }
    }

    public class SimpleDataLayer : IDataLayer
    {
        public SimpleDataLayer(IDataStore provider) : this(XPDictionary.Default, provider) { }

        public SimpleDataLayer(XPDictionary dictionary, IDataStore provider)
        {
            Dictionary = dictionary ?? XPDictionary.Default;
            Store = (InMemoryDataStore)provider;
        }

        public XPDictionary Dictionary { get; }

        internal InMemoryDataStore Store { get; }

        public void Dispose() { }
    }

    /// <summary>The store locks itself, so this layer differs from the simple one only by name.</summary>
    public class ThreadSafeDataLayer : SimpleDataLayer
    {
        public ThreadSafeDataLayer(XPDictionary dictionary, IDataStore provider, params Assembly[] persistentObjectsAssemblies)
            : base(dictionary, provider)
        {
            if (persistentObjectsAssemblies != null && persistentObjectsAssemblies.Length > 0) Dictionary.CollectClassInfos(persistentObjectsAssemblies);
        }
    }

    public static class XpoDefault
    {
        private static readonly Dictionary<string, InMemoryDataStore> stores = new Dictionary<string, InMemoryDataStore>();
        private static IDataLayer dataLayer;

        /// <summary>One store per connection string, kept while the process runs.</summary>
        public static IDataStore GetConnectionProvider(string connectionString, AutoCreateOption autoCreateOption)
        {
            lock (stores) {
                InMemoryDataStore store;
                if (!stores.TryGetValue(connectionString ?? string.Empty, out store)) {
                    store = new InMemoryDataStore(autoCreateOption);
                    stores[connectionString ?? string.Empty] = store;
                }
                return store;
            }
        }

        /// <summary>The data layer of units of work created without one.</summary>
        public static IDataLayer DataLayer
        {
            get {
                lock (stores) {
                    if (dataLayer == null) dataLayer = new SimpleDataLayer(XPDictionary.Default, GetConnectionProvider(string.Empty, AutoCreateOption.DatabaseAndSchema));
                    return dataLayer;
                }
            }
            set { lock (stores) dataLayer = value; }
        }
    }

    /// <summary>A stored reference to another object, by key.</summary>
    internal sealed class StoredReference
    {
        public StoredReference(long key) { Key = key; }
        public long Key { get; }
    }

    /// <summary>The stored state of one object.</summary>
    internal sealed class StoredObject
    {
        public StoredObject(Type classType, long key, Dictionary<string, object> values)
        {
            ClassType = classType;
            Key = key;
            Values = values;
        }

        public Type ClassType { get; }
        public long Key { get; }
        public Dictionary<string, object> Values { get; }
        /// <summary>Deleted under deferred deletion: hidden from queries until purged.</summary>
        public bool Deleted { get; set; }
    }

    /// <summary>The in-memory database: committed objects by key.</summary>
    internal sealed class InMemoryDataStore : IDataStore
    {
        private readonly Dictionary<long, StoredObject> objects = new Dictionary<long, StoredObject>();
        private long lastKey;

        public InMemoryDataStore(AutoCreateOption option) { AutoCreateOption = option; }

        public AutoCreateOption AutoCreateOption { get; }

        public object SyncRoot => objects;

        public long NextKey()
        {
            lock (objects) return ++lastKey;
        }

        public StoredObject Get(long key)
        {
            lock (objects) {
                StoredObject stored;
                return objects.TryGetValue(key, out stored) ? stored : null;
            }
        }

        public List<StoredObject> GetAll(Type type)
        {
            lock (objects) return objects.Values.Where(o => type.IsAssignableFrom(o.ClassType)).OrderBy(o => o.Key).ToList();
        }

        public void Write(StoredObject stored)
        {
            lock (objects) objects[stored.Key] = stored;
        }

        public void Delete(long key, bool deferred)
        {
            lock (objects) {
                StoredObject stored;
                if (!objects.TryGetValue(key, out stored)) return;
                if (deferred) stored.Deleted = true; else objects.Remove(key);
            }
        }

        public void PurgeDeleted()
        {
            lock (objects) {
                foreach (var key in objects.Values.Where(o => o.Deleted).Select(o => o.Key).ToList()) objects.Remove(key);
            }
        }
    }
}
