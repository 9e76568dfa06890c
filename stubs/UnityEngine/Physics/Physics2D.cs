// Stand-in for UnityEngine.Physics2D (engine not available here): nothing is simulated, so rays hit nothing.
namespace UnityEngine
{
    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            return new RaycastHit2D();
        }
    }

    public struct RaycastHit2D
    {
        public Vector2 point { get; set; }
        public Collider2D collider { get; set; }
    }
}
