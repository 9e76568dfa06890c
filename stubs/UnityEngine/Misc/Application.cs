// Stand-in for UnityEngine.Application (engine not available here): quitting asks the host to end; ExternalCall
// (a call into the web page around the player) is recorded and printed.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Application
    {
        // Every ExternalCall made so far: the function name and its arguments.
        public static readonly List<KeyValuePair<string, object[]>> ExternalCalls = new List<KeyValuePair<string, object[]>>();

        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        // The machine's language, as a device reports its own.
        public static SystemLanguage systemLanguage
        {
            get
            {
                switch (System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "en": return SystemLanguage.English;
                    case "es": return SystemLanguage.Spanish;
                    case "fr": return SystemLanguage.French;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        public static void Quit()
        {
            Engine.Quit();
        }

        public static void ExternalCall(string functionName, params object[] args)
        {
            ExternalCalls.Add(new KeyValuePair<string, object[]>(functionName, args));
            System.Console.Out.WriteLine("[EXTERNALCALL] " + functionName + "(" + string.Join(", ", args) + ")");
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        WebGLPlayer = 17
    }

    public enum SystemLanguage
    {
        English = 10,
        French = 14,
        Spanish = 34,
        Unknown = 42
    }
}
