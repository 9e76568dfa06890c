// Stand-in for the engine's message dispatch (engine not available here): finds Awake/Update/... by name like Unity,
// the most-derived declaration, public or not, and runs it with exceptions caught and printed like Unity's console.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, bool), MethodInfo> cache = new Dictionary<(Type, string, bool), MethodInfo>();

        // The most-derived type declaring the name wins; among its overloads, one taking an argument when there is one.
        static MethodInfo Find(Type type, string name, bool withArg)
        {
            lock (cache)
            {
                if (!cache.TryGetValue((type, name, withArg), out MethodInfo found))
                {
                    for (Type t = type; t != null && found == null; t = t.BaseType)
                    {
                        MethodInfo[] ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                            .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition).ToArray();
                        found = ms.FirstOrDefault(m => m.GetParameters().Length == (withArg ? 1 : 0)) ?? ms.FirstOrDefault();
                    }
                    cache[(type, name, withArg)] = found;
                }
                return found;
            }
        }

        // Runs the named message; a returned IEnumerator (e.g. IEnumerator Start) runs as a coroutine.
        internal static bool Send(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = Find(mb.GetType(), name, arg != null);
            if (m == null)
            {
                return false;
            }
            try
            {
                object result = Call(mb, m, arg);
                if (result is IEnumerator routine)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (Exception e)
            {
                Report(e);
            }
            return true;
        }

        static object Call(MonoBehaviour mb, MethodInfo m, object arg)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] args = new object[ps.Length];
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                if (arg != null && !pt.IsInstanceOfType(arg) && arg is IConvertible)
                {
                    arg = Convert.ChangeType(arg, pt, System.Globalization.CultureInfo.InvariantCulture);
                }
                args[0] = arg;
            }
            return m.Invoke(mb, args);
        }

        internal static void Report(Exception e)
        {
            Debug.LogException(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e);
        }
    }
}
