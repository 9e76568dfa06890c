// Stand-in for UnityEngine.TextAsset (engine not available here): a text resource.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset()
        {
        }

        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; internal set; }

        public override string ToString()
        {
            return text;
        }
    }
}
