// Stand-in for Slash.Unity.DataBind's Property<T> (Data Bind for Unity, not available here): a value
// that raises ValueChanged each time it is set.
namespace Slash.Unity.DataBind.Core.Data
{
    public sealed class Property<T> : Property
    {
        private T value;

        public Property()
        {
        }

        public Property(T value)
        {
            this.value = value;
        }

        public new T Value
        {
            get
            {
                return value;
            }
            set
            {
                this.value = value;
                OnValueChanged();
            }
        }

        protected override object GetBoxedValue()
        {
            return value;
        }
    }
}
