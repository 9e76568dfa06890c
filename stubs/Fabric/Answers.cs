// Stand-in for Fabric's Answers (Fabric SDK, not available here): keeps one line per logged
// event in Logged and prints it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Fabric.Answers
{
    public static class Answers
    {
        public static readonly List<string> Logged = new List<string>();

        public static void LogLogin(string method = null, bool? success = null, Dictionary<string, object> customAttributes = null)
        {
            Log("login", customAttributes, method, success);
        }

        public static void LogSignUp(string method = null, bool? success = null, Dictionary<string, object> customAttributes = null)
        {
            Log("signup", customAttributes, method, success);
        }

        public static void LogContentView(string contentName = null, string contentType = null, string contentId = null, Dictionary<string, object> customAttributes = null)
        {
            Log("content_view", customAttributes, contentName, contentType, contentId);
        }

        public static void LogLevelStart(string level = null, Dictionary<string, object> customAttributes = null)
        {
            Log("level_start", customAttributes, level);
        }

        public static void LogLevelEnd(string level = null, double? score = null, bool? success = null, Dictionary<string, object> customAttributes = null)
        {
            Log("level_end", customAttributes, level, score, success);
        }

        /// <summary>
        /// Nothing leaves the process here: events only become lines in Logged and on the console,
        /// whereas the Fabric SDK sends them to the Answers service.
        /// </summary>
        private static void Log(string kind, Dictionary<string, object> attributes, params object[] values)
        {
            string line = kind + " " + string.Join(" ", values);
            if (attributes != null && attributes.Count > 0)
            {
                line += " " + string.Join(" ", attributes.Select(a => a.Key + "=" + a.Value));
            }
            Logged.Add(line);
            Console.WriteLine("[ANSWERS] " + line);
        }
    }
}
