// Stand-in for UnityEngine.Behaviour (engine not available here): a component that can be enabled or disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        bool on = true;

        public bool enabled
        {
            get { return on; }
            set
            {
                if (on != value)
                {
                    on = value;
                    Engine.EnabledChanged(this);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return on && gameObject.activeInHierarchy; }
        }
    }
}
