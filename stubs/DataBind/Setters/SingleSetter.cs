// Stand-in for Slash.Unity.DataBind's SingleSetter<T> (Data Bind for Unity, not available here): a
// component whose Data binding feeds OnValueChanged with the value converted to T (null gives
// default). It binds on Awake, binds again on Start if its nearest ContextHolder changed (e.g. the
// object was moved under another parent), and lets go on OnDestroy.
using System;
using Slash.Unity.DataBind.Core.Presentation;
using UnityEngine;

namespace Slash.Unity.DataBind.Foundation.Setters
{
    public abstract class SingleSetter<T> : MonoBehaviour
    {
        public DataBinding Data = new DataBinding();

        protected abstract void OnValueChanged(T newValue);

        protected virtual void Awake()
        {
            if (Data == null)
            {
                Data = new DataBinding();
            }
            Data.ValueChanged += OnDataChanged;
            Data.Init(this);
        }

        protected virtual void Start()
        {
            Data.Init(this);
        }

        protected virtual void OnDestroy()
        {
            Data.ValueChanged -= OnDataChanged;
            Data.Deinit();
        }

        private void OnDataChanged()
        {
            try
            {
                OnValueChanged(Data.GetValue<T>());
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
