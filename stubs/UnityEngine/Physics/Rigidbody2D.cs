// Stand-in for UnityEngine.Rigidbody2D (engine not available here): a body with velocity; impulses change it, nothing
// moves it; a body at rest is sleeping.
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float mass { get; set; } = 1f;

        // An impulse changes the velocity by force / mass; a force acts over one 0.02 s physics step.
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            velocity += force / mass * (mode == ForceMode2D.Impulse ? 1f : 0.02f);
        }

        public bool IsSleeping()
        {
            return velocity == Vector2.zero;
        }
    }

    public enum ForceMode2D
    {
        Force,
        Impulse
    }
}
