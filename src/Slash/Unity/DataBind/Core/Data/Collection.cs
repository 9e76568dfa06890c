namespace Slash.Unity.DataBind.Core.Data
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    ///   List of data context providers that is bindable.
    /// </summary>
    /// <typeparam name="T">Type of the elements in the collection.</typeparam>
    public sealed class Collection<T> : Collection, IEnumerable<T>, ICollection<T>
    {
        #region Fields

        /// <summary>
        ///   Internal collection of items.
        /// </summary>
        private readonly List<object> items = new List<object>();

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///   Creates a collection from items.
        /// </summary>
        /// <param name="items">Items to be contained in the collection.</param>
        public Collection(IEnumerable<T> items)
        {
            // Copies the source into a new list, so later changes to it are not seen. No add
            // notifications fire for these items.
            this.items = new List<object>(items.Cast<object>());
        }

        /// <summary>
        ///   Default constructor.
        /// </summary>
        public Collection()
        {
        }

        #endregion

        #region Explicit Interface Methods

        /// <summary>
        ///   Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        ///   An enumerator that can be used to iterate through the collection.
        /// </returns>
        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            // Generic enumeration casts each element to T; the non-generic GetEnumerator returns
            // the raw items.
            return this.items.Select(item => (T)item).GetEnumerator();
        }

        #endregion

        #region Interface Implementations

        /// <summary>
        ///   Count of elements in collection.
        /// </summary>
        public int Count
        {
            get
            {
                return this.items.Count;
            }
        }

        /// <summary>
        ///   Indicates if the collection is read-only.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        ///   Accesses the item at the given index.
        /// </summary>
        /// <param name="index">Index of the item to get.</param>
        /// <returns>
        ///   Item at the given index.
        /// </returns>
        public T this[int index]
        {
            get
            {
                // There is no setter, so replacing an item means Remove then Add, with both
                // notifications.
                return (T)this.items[index];
            }
        }

        /// <summary>
        ///   Adds an item to the collection.
        /// </summary>
        /// <param name="item">Object to add to the collection.</param>
        public void Add(T item)
        {
            this.items.Add(item);
            // Notifies only after the item is in the list, so handlers already see the new Count.
            this.OnItemAdded(item);
        }

        /// <summary>
        ///   Removes all items from the collection.
        /// </summary>
        public void Clear()
        {
            // Clearing an empty collection raises no OnCleared.
            if (this.items.Count == 0)
            {
                return;
            }

            this.items.Clear();
            this.OnCleared();
        }

        /// <summary>
        ///   Determines whether the collection contains a specific value.
        /// </summary>
        /// <param name="item">Object to locate in the collection.</param>
        /// <returns>
        ///   True if item is found in the collection; otherwise, false.
        /// </returns>
        public bool Contains(T item)
        {
            // Uses the items' Equals, not reference identity.
            return this.items.Contains(item);
        }

        /// <summary>
        ///   Copies the elements of the collection to an <see cref="T:System.Array" />, starting at a particular
        ///   <see cref="T:System.Array" /> index.
        /// </summary>
        /// <param name="array">
        ///   The one-dimensional <see cref="T:System.Array" /> that is the destination of the elements copied from the
        ///   collection. The <see cref="T:System.Array" /> must have zero-based indexing.
        /// </param>
        /// <param name="arrayIndex">
        ///   The zero-based index in array at which copying begins.
        /// </param>
        public void CopyTo(T[] array, int arrayIndex)
        {
            // Too small an array throws after part of the copy has been written.
            foreach (var item in this.items)
            {
                array[arrayIndex++] = (T)item;
            }
        }

        /// <summary>
        ///   Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        ///   An enumerator that can be used to iterate through the collection.
        /// </returns>
        public override IEnumerator GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        /// <summary>
        ///   Searches for the specified object and returns the zero-based index of the first occurrence within the entire
        ///   collection.
        /// </summary>
        /// <param name="item">
        ///   The object to locate in collection.
        /// </param>
        /// <returns>
        ///   The zero-based index of the first occurrence of item within the entire collection, if found;
        ///   otherwise, –1.
        /// </returns>
        public int IndexOf(T item)
        {
            return this.items.IndexOf(item);
        }

        /// <summary>
        ///   Removes the first occurrence of a specific object from the collection.
        /// </summary>
        /// <param name="item">
        ///   The object to remove from the collection.
        /// </param>
        /// <returns>
        ///   True if item is successfully removed from the collection; otherwise, false. This method also returns false
        ///   if item is not found in the collection.
        /// </returns>
        public bool Remove(T item)
        {
            // Only the first equal item is removed, and OnItemRemoved fires only when something
            // was removed.
            if (!this.items.Remove(item))
            {
                return false;
            }

            this.OnItemRemoved(item);
            return true;
        }

        /// <summary>
        ///   Removes the item at the given index from the collection.
        /// </summary>
        /// <param name="index">
        ///   The zero-based index of the item to remove.
        /// </param>
        public void RemoveAt(int index)
        {
            // Item is read before removal so it can be passed to the notification. A bad index
            // throws before anything changes.
            var item = this.items[index];
            this.items.RemoveAt(index);
            this.OnItemRemoved(item);
        }

        #endregion
    }
}
