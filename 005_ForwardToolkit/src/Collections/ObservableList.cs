/*
 * Keeps items in a private List<T> and raises INotifyCollectionChanged events after changes made
 * through this class. Mutating members change _container first and then call OnCollectionChanged,
 * which builds the event arguments through GetCollectionChangedEventArgs. Before invoking the
 * handlers, it raises property notifications for the indexer and Count through the
 * NotifyableObject base. Reads such as IndexOf, Contains, CopyTo and enumeration go straight to
 * the inner list and raise nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Forward.Toolkit.Collections
{
    /// <summary>
    ///     List with change notifications.
    /// </summary>
    public class ObservableList<T> : NotifyableObject, IList<T>, INotifyCollectionChanged
    {
        readonly List<T> _container = new List<T>();

        public ObservableList()
        {
        }

        public ObservableList(IEnumerable<T> sourceCollection)
        {
            // Items copied in here raise no notification, since no handler can be attached yet.
            _container.AddRange(sourceCollection);
        }

        public int IndexOf(T item)
        {
            return _container.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            _container.Insert(index, item);
            // The insert position is reported so listeners can insert at the same place.
            OnCollectionChanged(NotifyCollectionChangedAction.Add, item, index: index);
        }

        public void RemoveAt(int index)
        {
            // The old item is read before removal because the Remove event must carry the removed
            // element.
            var oldObject = _container[index];
            _container.RemoveAt(index);
            OnCollectionChanged(NotifyCollectionChangedAction.Remove, oldObject, index: index);
        }

        public T this[int index]
        {
            get { return _container[index]; }
            set
            {
                var oldObject = _container[index];
                _container[index] = value;
                // No index is passed, so the Replace arguments carry the new and old items but no
                // position.
                OnCollectionChanged(NotifyCollectionChangedAction.Replace, oldObject, value);
            }
        }

        public void Add(T item)
        {
            _container.Add(item);
            // The index stays at its default of -1, so the Add event carries -1 as its starting
            // index.
            OnCollectionChanged(NotifyCollectionChangedAction.Add, item);
        }

        public void Clear()
        {
            // An empty list raises nothing, so clearing twice yields only one Reset.
            if (Count > 0)
            {
                _container.Clear();
                OnCollectionChanged(NotifyCollectionChangedAction.Reset, default(T));
            }
        }

        public bool Contains(T item)
        {
            return _container.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            _container.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return _container.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(T item)
        {
            // Only the first equal item is removed, and its former position is reported; removing
            // 5 from [5, 3, 5] leaves [3, 5] and reports index 0.
            var index = _container.IndexOf(item);
            if (index != -1)
            {
                _container.RemoveAt(index);

                OnCollectionChanged(NotifyCollectionChangedAction.Remove, item, index: index);

                return true;
            }
            return false;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _container.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _container.GetEnumerator();
        }

        #region Implementation of INotifyCollectionChanged

        /// <summary>
        ///     Collection was changed
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        void OnCollectionChanged(NotifyCollectionChangedAction type, T obj, T newObject = default(T), int index = -1)
        {
            // Copying the delegate to a local keeps the null check and the call on the same
            // handler list even if a subscriber detaches between them.
            var onCollectionChanged = CollectionChanged;
            if (onCollectionChanged != null)
            {
                var args = GetCollectionChangedEventArgs(type, obj, newObject, index);
                // These property notifications fire only when a CollectionChanged handler is
                // attached, and they come before the collection event.
                OnPropertyChanged("Item[]");
                OnPropertyChanged(() => Count);
                onCollectionChanged(this, args);
            }
        }

        static NotifyCollectionChangedEventArgs GetCollectionChangedEventArgs(NotifyCollectionChangedAction type,
                                                                              T obj, T newObject, int index)
        {
            switch (type)
            {
                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Remove:
                    return new NotifyCollectionChangedEventArgs(type, obj, index);
                case NotifyCollectionChangedAction.Reset:
                    return new NotifyCollectionChangedEventArgs(type);
                case NotifyCollectionChangedAction.Replace:
                    return new NotifyCollectionChangedEventArgs(type, newObject, obj);
                default:
                    // Move is not produced by any member here, so it falls to this branch.
                    throw new NotSupportedException();
            }
        }

        #endregion

        public void Sort()
        {
            _container.Sort();
            // Sorting may move any number of items, so a single Reset stands in for per-item
            // events.
            OnCollectionChanged(NotifyCollectionChangedAction.Reset, default(T));
        }

        public void Sort(IComparer<T> comparer)
        {
            _container.Sort(comparer);
            OnCollectionChanged(NotifyCollectionChangedAction.Reset, default(T));
        }

        public void Sort(Comparison<T> comparer)
        {
            _container.Sort(comparer);
            OnCollectionChanged(NotifyCollectionChangedAction.Reset, default(T));
        }
    }
}
