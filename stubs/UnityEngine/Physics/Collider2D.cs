// Stand-in for UnityEngine's 2D colliders (engine not available here): shapes nothing simulates; the host delivers contacts.
namespace UnityEngine
{
    /// <summary>
    /// Point tests only; the box ignores rotation, which Unity's OverlapPoint accounts for.
    /// </summary>
    public abstract class Collider2D : Behaviour
    {
        public virtual bool OverlapPoint(Vector2 point)
        {
            return false;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);

        public override bool OverlapPoint(Vector2 point)
        {
            Vector2 half = Vector2.Scale(size, transform.lossyScale) / 2f;
            Vector2 d = point - (Vector2)transform.position;
            return Mathf.Abs(d.x) <= Mathf.Abs(half.x) && Mathf.Abs(d.y) <= Mathf.Abs(half.y);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        public override bool OverlapPoint(Vector2 point)
        {
            return (point - (Vector2)transform.position).magnitude <= radius * Mathf.Abs(transform.lossyScale.x);
        }
    }
}
