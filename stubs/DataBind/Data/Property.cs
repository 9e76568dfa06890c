// Stand-in for Slash.Unity.DataBind's Property (Data Bind for Unity, not available here): the
// untyped side of Property<T> that bindings listen to.
using System;

namespace Slash.Unity.DataBind.Core.Data
{
    public abstract class Property
    {
        public event Action ValueChanged;

        public object Value
        {
            get { return GetBoxedValue(); }
        }

        protected abstract object GetBoxedValue();

        protected void OnValueChanged()
        {
            if (ValueChanged != null)
            {
                ValueChanged();
            }
        }
    }
}
