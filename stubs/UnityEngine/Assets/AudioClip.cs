// Stand-in for UnityEngine.AudioClip (engine not available here): a silent clip.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }
}
