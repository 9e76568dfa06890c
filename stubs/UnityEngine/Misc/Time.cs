// Stand-in for UnityEngine.Time (engine not available here): values from the frame loop's own clock.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }
}
