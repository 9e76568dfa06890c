// Stand-in for Slash.Unity.DataBind's LayoutGroupItemsSetter (Data Bind for Unity, not available
// here): binds a Collection and keeps one child per item, an instance of Prefab under its own
// transform whose ContextHolder holds the item; adds, removes and clears follow the collection.
using System;
using System.Collections.Generic;
using Slash.Unity.DataBind.Core.Data;
using Slash.Unity.DataBind.Core.Presentation;
using UnityEngine;

namespace Slash.Unity.DataBind.Foundation.Setters
{
    public class LayoutGroupItemsSetter : GameObjectSingleSetter<Collection>
    {
        public GameObject Prefab;

        [NonSerialized]
        private Collection collection;
        [NonSerialized]
        private List<KeyValuePair<object, GameObject>> items = new List<KeyValuePair<object, GameObject>>();

        protected override void OnValueChanged(Collection newValue)
        {
            if (collection != null)
            {
                collection.ItemAdded -= AddItem;
                collection.ItemRemoved -= RemoveItem;
                collection.Cleared -= ClearItems;
            }
            ClearItems();
            collection = newValue;
            if (collection == null)
            {
                return;
            }
            collection.ItemAdded += AddItem;
            collection.ItemRemoved += RemoveItem;
            collection.Cleared += ClearItems;
            foreach (object item in collection)
            {
                AddItem(item);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            OnValueChanged(null);
        }

        private void AddItem(object item)
        {
            if (Prefab == null)
            {
                return;
            }
            GameObject child = Instantiate(Prefab, transform);
            ContextHolder holder = child.GetComponent<ContextHolder>() ?? child.AddComponent<ContextHolder>();
            holder.Context = item;
            if (!child.activeSelf)
            {
                child.SetActive(true);
            }
            items.Add(new KeyValuePair<object, GameObject>(item, child));
        }

        private void RemoveItem(object item)
        {
            int index = items.FindIndex(pair => Equals(pair.Key, item));
            if (index >= 0)
            {
                Destroy(items[index].Value);
                items.RemoveAt(index);
            }
        }

        private void ClearItems()
        {
            foreach (var pair in items)
            {
                Destroy(pair.Value);
            }
            items.Clear();
        }
    }
}
