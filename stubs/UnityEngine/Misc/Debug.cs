// Stand-in for UnityEngine.Debug (engine not available here): log lines go to standard output, one line per message
// ("[LOG] msg", "[ERROR] msg", line breaks written as \n); an exception is printed whole with its stack trace.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static readonly object gate = new object();

        static void Write(string line)
        {
            lock (gate)
            {
                Console.Out.WriteLine(line);
                Console.Out.Flush();
            }
        }

        static string OneLine(object message)
        {
            return message == null ? "Null" : message.ToString().Replace("\r", "").Replace("\n", "\\n");
        }

        public static void Log(object message) => Write("[LOG] " + OneLine(message));
        public static void LogError(object message) => Write("[ERROR] " + OneLine(message));
        public static void LogException(Exception e) => Write("[EXCEPTION] " + e);
    }
}
