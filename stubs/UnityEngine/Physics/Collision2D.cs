// Stand-in for UnityEngine.Collision2D (engine not available here): a contact the host reports, seen from one side.
namespace UnityEngine
{
    /// <summary>
    /// Contact seen from one side; its one point is the midpoint of both positions, unlike Unity's.
    /// </summary>
    public class Collision2D
    {
        internal Collision2D(GameObject self, GameObject other)
        {
            gameObject = other;
            collider = other.GetComponent<Collider2D>();
            rigidbody = other.GetComponent<Rigidbody2D>();
            Rigidbody2D mine = self.GetComponent<Rigidbody2D>();
            relativeVelocity = (rigidbody == null ? Vector2.zero : rigidbody.velocity) - (mine == null ? Vector2.zero : mine.velocity);
            contacts = new[] { new ContactPoint2D { point = ((Vector2)self.transform.position + (Vector2)other.transform.position) / 2f } };
        }

        public GameObject gameObject { get; }
        public Collider2D collider { get; }
        public Rigidbody2D rigidbody { get; }
        public Vector2 relativeVelocity { get; }
        public ContactPoint2D[] contacts { get; }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; set; }
    }
}
