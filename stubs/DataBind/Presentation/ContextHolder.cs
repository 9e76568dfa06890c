// Stand-in for Slash.Unity.DataBind's ContextHolder (Data Bind for Unity, not available here): holds
// the context that the bindings on its object and below it read; setting it notifies them.
using System;
using UnityEngine;

namespace Slash.Unity.DataBind.Core.Presentation
{
    public class ContextHolder : MonoBehaviour
    {
        [NonSerialized]
        private object context;

        public event Action ContextChanged;

        public object Context
        {
            get
            {
                return context;
            }
            set
            {
                context = value;
                if (ContextChanged != null)
                {
                    ContextChanged();
                }
            }
        }

        protected virtual void Awake()
        {
        }
    }
}
