// Stand-in for Slash.Unity.DataBind's DataProvider (Data Bind for Unity, not available here): a
// component that computes a value from the bindings it adds; UpdateValue runs whenever one of
// them changes, and OnValueChanged reports the new value to ValueChanged.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Slash.Unity.DataBind.Core.Presentation
{
    public abstract class DataProvider : MonoBehaviour
    {
        private readonly List<DataBinding> bindings = new List<DataBinding>();

        public event Action<object> ValueChanged;

        public abstract object Value { get; }

        protected abstract void UpdateValue();

        protected void OnValueChanged(object newValue)
        {
            if (ValueChanged != null)
            {
                ValueChanged(newValue);
            }
        }

        protected void AddBinding(DataBinding binding)
        {
            if (binding == null || bindings.Contains(binding))
            {
                return;
            }
            bindings.Add(binding);
            binding.ValueChanged += UpdateValue;
            binding.Init(this);
        }

        protected virtual void Start()
        {
            foreach (DataBinding binding in bindings)
            {
                binding.Init(this);
            }
        }

        protected virtual void OnDestroy()
        {
            foreach (DataBinding binding in bindings)
            {
                binding.Deinit();
            }
        }
    }
}
