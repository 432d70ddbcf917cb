/*
 * Wraps a collection without copying it, so reads always reflect the current contents of the
 * wrapped collection. Changes made through the ICollection<T> interface throw instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Forward.Toolkit.Collections
{
    /// <summary>A read-only view of a collection: it follows the collection and refuses changes.</summary>
    public class ReadOnlyCollection<T> : ICollection<T>, IReadOnlyCollection<T>
    {
        private readonly ICollection<T> _collection;

        public ReadOnlyCollection(ICollection<T> collection)
        {
            // A null collection is rejected here, so no member needs a null check later.
            _collection = collection ?? throw new ArgumentNullException(nameof(collection));
        }

        public int Count => _collection.Count;

        public bool IsReadOnly => true;

        public bool Contains(T item) => _collection.Contains(item);

        public void CopyTo(T[] array, int arrayIndex) => _collection.CopyTo(array, arrayIndex);

        public IEnumerator<T> GetEnumerator() => _collection.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// Implemented explicitly, so the mutators are hidden from the class surface and reachable
        /// only through an ICollection&lt;T&gt; reference, where they throw.
        /// </summary>
        void ICollection<T>.Add(T item) => throw new NotSupportedException();

        void ICollection<T>.Clear() => throw new NotSupportedException();

        bool ICollection<T>.Remove(T item) => throw new NotSupportedException();
    }
}
