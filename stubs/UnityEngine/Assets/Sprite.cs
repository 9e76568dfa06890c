// Stand-in for UnityEngine.Sprite (engine not available here): a blank sprite cut from a texture.
namespace UnityEngine
{
    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { name = texture.name };
        }
    }
}
