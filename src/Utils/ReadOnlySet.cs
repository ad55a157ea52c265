using System;
using System.Collections;
using System.Collections.Generic;

namespace Utils
{
    /// <summary>
    /// A read-only view of a collection: it sees later changes to the collection, and its own
    /// changes throw NotSupportedException.
    /// </summary>
    public class ReadOnlySet<T> : ICollection<T>
    {
        private readonly ICollection<T> _collection;

        public ReadOnlySet(ICollection<T> collection)
        {
            _collection = collection;
        }

        public int Count => _collection.Count;
        public bool IsReadOnly => true;

        public bool Contains(T item) => _collection.Contains(item);
        public void CopyTo(T[] array, int arrayIndex) => _collection.CopyTo(array, arrayIndex);
        public IEnumerator<T> GetEnumerator() => _collection.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Add(T item) => throw new NotSupportedException();
        public void Clear() => throw new NotSupportedException();
        public bool Remove(T item) => throw new NotSupportedException();
    }
}
