// Stand-in for UnityEngine.Animator (engine not available here): no animation plays.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;
    }
}
