// Stand-in for UnityEngine.CrashLog.CrashReporting (engine not available here): nothing is reported.
namespace UnityEngine.CrashLog
{
    public static class CrashReporting
    {
        public static void Init(string projectId, string version, string userId)
        {
        }
    }
}
