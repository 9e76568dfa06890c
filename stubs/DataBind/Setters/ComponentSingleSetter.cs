// Stand-in for Slash.Unity.DataBind's ComponentSingleSetter<TComponent, TData> (Data Bind for Unity,
// not available here): a single setter acting on a Target component, which defaults to the
// TComponent on the setter's own object when a view sets none.
using UnityEngine;

namespace Slash.Unity.DataBind.Foundation.Setters
{
    public abstract class ComponentSingleSetter<TComponent, TData> : SingleSetter<TData> where TComponent : Component
    {
        [SerializeField]
        private TComponent target;

        public TComponent Target
        {
            get
            {
                if (target == null)
                {
                    target = GetComponent<TComponent>();
                }
                return target;
            }
            set
            {
                target = value;
            }
        }
    }
}
