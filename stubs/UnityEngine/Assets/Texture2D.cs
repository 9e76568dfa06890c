// Stand-in for UnityEngine.Texture2D (engine not available here): a blank image with a size, no pixels.
namespace UnityEngine
{
    public class Texture2D : Object
    {
        public Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; }
        public int height { get; }
    }
}
