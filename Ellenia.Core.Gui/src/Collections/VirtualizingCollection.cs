/*
 * Wraps a data loader as a read-only WPF list. The count comes from the loader on first use and is
 * kept. Items come from the loader a page at a time, and each page is cached by its number. The
 * summary row, when there is one, sits just after the data rows and is built on first read. Where
 * and OrderBy hand the criteria to the loader and then call Reset. Reset clears the count, the
 * pages and the summary, and tells bindings to read everything again. All write members throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;

namespace Ellenia.Core.Gui.Collections
{
    /// <summary>
    /// A read-only list over a data loader: the count is asked once, the items are loaded a page
    /// at a time when first read. With a summary, one more item follows the rows: the summary
    /// row the callback gives. Filtering or sorting drops what was loaded and resets the list.
    /// </summary>
    public class VirtualizingCollection<T> : IVirtualizingCollection<T> where T : class
    {
        /// <summary>
        /// Called at most once between resets, the first time the summary index is read; the
        /// indexer keeps its result in _summaryItem.
        /// </summary>
        public delegate T Summary();

        private readonly Summary _summary;
        private readonly int _pageSize;
        /// <summary>
        /// Loaded pages keyed by page number; a page stays cached until a filter or sort change
        /// calls Reset.
        /// </summary>
        private readonly Dictionary<int, IList<T>> _pages = new Dictionary<int, IList<T>>();
        /// <summary>
        /// -1 means the loader has not been asked yet; RowCount asks once and stores the answer
        /// here, and Reset sets it back to -1.
        /// </summary>
        private int _count = -1;
        private T _summaryItem;

        public VirtualizingCollection(IDataViewLoader dataProvider, int pageSize = 100)
            : this(dataProvider, null, pageSize)
        {
        }

        public VirtualizingCollection(IDataViewLoader dataProvider, Summary summary, int pageSize = 100)
        {
            DataProvider = dataProvider;
            _summary = summary;
            _pageSize = pageSize;
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        public IDataViewLoader DataProvider { get; }

        public bool HasSummary => _summary != null;

        private int RowCount => _count < 0 ? (_count = DataProvider.GetDataCount()) : _count;

        public int Count => RowCount + (HasSummary ? 1 : 0);

        public T this[int index]
        {
            get
            {
                if (index < 0 || index >= Count)
                    throw new ArgumentOutOfRangeException(nameof(index));
                // The summary has the index just past the last row: with 250 rows, Count is 251
                // and index 250 returns the summary.
                if (index == RowCount)
                    return _summaryItem ?? (_summaryItem = _summary());

                // With page size 100, index 250 is page 2, fetched with 200 and 300 (the page's
                // first index and the next page's first index), and then offset 50 is read.
                var page = index / _pageSize;
                if (!_pages.TryGetValue(page, out var items))
                    _pages[page] = items = DataProvider.GetDataItems<T>(page * _pageSize, (page + 1) * _pageSize);
                var offset = index % _pageSize;
                // If the loader gives back fewer items than the count implied, the missing slots
                // read as null instead of throwing.
                return offset < items.Count ? items[offset] : null;
            }
            set { throw new NotSupportedException(); }
        }

        public void Where(ICriterion criterion) => Where(new List<ICriterion> { criterion });

        public void Where(IList<ICriterion> criterions)
        {
            DataProvider.SetFilter(criterions);
            Reset();
        }

        public void OrderBy(Order column)
        {
            DataProvider.SetSort(column);
            Reset();
        }

        public void OrderBy(IList<Order> columns)
        {
            DataProvider.SetSort(columns);
            Reset();
        }

        /// <summary>
        /// The count and summary are cleared along with the pages, so the next read asks the loader
        /// again; "Item[]" is the property name WPF bindings watch for indexer changes.
        /// </summary>
        private void Reset()
        {
            _pages.Clear();
            _count = -1;
            _summaryItem = null;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Count)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item[]"));
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>Finds an item among the pages loaded so far.</summary>
        public int IndexOf(T item)
        {
            // Only pages already loaded are searched, and none is loaded here: an item that was
            // never read gives -1 even if the loader holds it.
            foreach (var page in _pages)
            {
                var i = page.Value.IndexOf(item);
                if (i >= 0) return page.Key * _pageSize + i;
            }
            // The summary is matched by reference, and only after it has been built.
            return item != null && item == _summaryItem ? RowCount : -1;
        }

        public bool Contains(T item) => IndexOf(item) >= 0;

        public IEnumerator<T> GetEnumerator()
        {
            // Enumerating reads every index, so it loads every page and builds the summary; CopyTo
            // works the same way.
            for (var i = 0; i < Count; i++)
                yield return this[i];
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void CopyTo(T[] array, int arrayIndex)
        {
            foreach (var item in this)
                array[arrayIndex++] = item;
        }

        void ICollection.CopyTo(Array array, int index)
        {
            foreach (var item in this)
                array.SetValue(item, index++);
        }

        public bool IsReadOnly => true;
        bool IList.IsFixedSize => false;
        object ICollection.SyncRoot => this;
        bool ICollection.IsSynchronized => false;

        object IList.this[int index]
        {
            get { return this[index]; }
            set { throw new NotSupportedException(); }
        }

        int IList.IndexOf(object value) => IndexOf(value as T);
        bool IList.Contains(object value) => Contains(value as T);

        public void Add(T item) => throw new NotSupportedException();
        public void Insert(int index, T item) => throw new NotSupportedException();
        public bool Remove(T item) => throw new NotSupportedException();
        public void RemoveAt(int index) => throw new NotSupportedException();
        public void Clear() => throw new NotSupportedException();
        int IList.Add(object value) => throw new NotSupportedException();
        void IList.Insert(int index, object value) => throw new NotSupportedException();
        void IList.Remove(object value) => throw new NotSupportedException();
    }
}
