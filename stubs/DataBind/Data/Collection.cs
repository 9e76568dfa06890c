// Stand-in for Slash.Unity.DataBind's non-generic Collection (Data Bind for Unity, not available
// here): the base of the game's Collection<T>, raising events when items are added, removed or
// cleared.
using System;
using System.Collections;

namespace Slash.Unity.DataBind.Core.Data
{
    public abstract class Collection : IEnumerable
    {
        public event Action<object> ItemAdded;

        public event Action<object> ItemRemoved;

        public event Action Cleared;

        public abstract IEnumerator GetEnumerator();

        protected void OnItemAdded(object item)
        {
            if (ItemAdded != null)
            {
                ItemAdded(item);
            }
        }

        protected void OnItemRemoved(object item)
        {
            if (ItemRemoved != null)
            {
                ItemRemoved(item);
            }
        }

        protected void OnCleared()
        {
            if (Cleared != null)
            {
                Cleared();
            }
        }
    }
}
