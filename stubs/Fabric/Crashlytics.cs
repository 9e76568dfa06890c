// Stand-in for Fabric's Crashlytics (Fabric SDK, not available here): keeps what it is given and
// prints one line per call.
using System;
using System.Collections.Generic;

namespace Fabric.Crashlytics
{
    public static class Crashlytics
    {
        public static readonly Dictionary<string, string> Keys = new Dictionary<string, string>();

        public static readonly List<string> Exceptions = new List<string>();

        public static string UserIdentifier { get; private set; }

        public static string UserName { get; private set; }

        public static void SetUserIdentifier(string identifier)
        {
            UserIdentifier = identifier;
            Console.WriteLine("[CRASHLYTICS] user id " + identifier);
        }

        public static void SetUserName(string name)
        {
            UserName = name;
            Console.WriteLine("[CRASHLYTICS] user name " + name);
        }

        public static void SetKeyValue(string key, string value)
        {
            Keys[key] = value;
            Console.WriteLine("[CRASHLYTICS] " + key + "=" + value);
        }

        public static void RecordCustomException(string name, string reason, string stackTrace)
        {
            // Only name and reason are kept; stackTrace is ignored, though the Fabric SDK sends it
            // with the reported exception.
            Exceptions.Add(name + ": " + reason);
            Console.WriteLine("[CRASHLYTICS] exception " + name + ": " + reason);
        }
    }
}
