using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace PortfolioManager.Collection
{
    /// <summary>
    /// A dictionary holding several values per key, each key's values as an observable read-only
    /// collection. A key is dropped when its last value is removed. Count, Keys and Values are
    /// announced through PropertyChanged, and the key set through CollectionChanged.
    /// </summary>
    public sealed class ObservableMultiValueDictionary<TKey, TValue> : IReadOnlyDictionary<TKey, NotifyingReadOnlyCollection<TValue>>, INotifyPropertyChanged, INotifyCollectionChanged
    {
        private readonly Dictionary<TKey, ObservableList<TValue>> lists = new Dictionary<TKey, ObservableList<TValue>>();
        private readonly Dictionary<TKey, NotifyingReadOnlyCollection<TValue>> views = new Dictionary<TKey, NotifyingReadOnlyCollection<TValue>>();

        public event PropertyChangedEventHandler PropertyChanged;

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// A dictionary that follows the given sources: it holds all their values and is rebuilt
        /// whenever a source that notifies changes.
        /// </summary>
        public static ObservableMultiValueDictionary<TKey, TValue> Compose(params IReadOnlyDictionary<TKey, NotifyingReadOnlyCollection<TValue>>[] sources)
        {
            var composed = new ObservableMultiValueDictionary<TKey, TValue>();
            composed.Fill(sources);
            foreach (var notifier in sources.OfType<INotifyPropertyChanged>())
            {
                notifier.PropertyChanged += (sender, e) =>
                {
                    composed.Clear();
                    composed.Fill(sources);
                };
            }
            return composed;
        }

        private void Fill(IReadOnlyDictionary<TKey, NotifyingReadOnlyCollection<TValue>>[] sources)
        {
            foreach (var source in sources)
            {
                AddRange(source);
            }
        }

        public void Add(TKey key, TValue value)
        {
            ObservableList<TValue> list;
            if (!lists.TryGetValue(key, out list))
            {
                list = new ObservableList<TValue>();
                lists.Add(key, list);
                views.Add(key, new NotifyingReadOnlyCollection<TValue>(list));
                list.Add(value);
                OnChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, key));
                return;
            }
            list.Add(value);
            OnChanged(null);
        }

        public void AddRange<TCollection>(IEnumerable<KeyValuePair<TKey, TCollection>> items) where TCollection : IEnumerable<TValue>
        {
            foreach (var pair in items.ToList())
            {
                foreach (var value in pair.Value.ToList())
                {
                    Add(pair.Key, value);
                }
            }
        }

        public bool Remove(TKey key, TValue value)
        {
            ObservableList<TValue> list;
            if (!lists.TryGetValue(key, out list) || !list.Remove(value))
            {
                return false;
            }
            if (list.Count == 0)
            {
                lists.Remove(key);
                views.Remove(key);
                OnChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, key));
            }
            else
            {
                OnChanged(null);
            }
            return true;
        }

        public void Clear()
        {
            lists.Clear();
            views.Clear();
            OnChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        private void OnChanged(NotifyCollectionChangedEventArgs keysChange)
        {
            if (keysChange != null)
            {
                CollectionChanged?.Invoke(this, keysChange);
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Count)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Keys)));
            }
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Values)));
        }

        public NotifyingReadOnlyCollection<TValue> this[TKey key] => views[key];

        public IEnumerable<TKey> Keys => views.Keys;

        public IEnumerable<NotifyingReadOnlyCollection<TValue>> Values => views.Values;

        public int Count => views.Count;

        public bool ContainsKey(TKey key)
        {
            return views.ContainsKey(key);
        }

        public bool TryGetValue(TKey key, out NotifyingReadOnlyCollection<TValue> value)
        {
            return views.TryGetValue(key, out value);
        }

        public IEnumerator<KeyValuePair<TKey, NotifyingReadOnlyCollection<TValue>>> GetEnumerator()
        {
            return views.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
