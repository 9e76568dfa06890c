// Stand-in for UnityEngine's renderers (engine not available here): drawing state is kept, nothing is drawn.
namespace UnityEngine
{
    public abstract class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class LineRenderer : Renderer
    {
        public bool useWorldSpace { get; set; } = true;

        public void SetPositions(Vector3[] points)
        {
        }

        public void SetWidth(float start, float end)
        {
        }
    }

    public class TrailRenderer : Renderer
    {
    }
}
