// Stand-in for UnityEngine.ParticleSystem (engine not available here): no particles.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
    }
}
