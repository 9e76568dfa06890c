// Stand-in for the UnityEngine.Audio namespace (engine not available here): the game only names it in a using.
namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
    }
}
