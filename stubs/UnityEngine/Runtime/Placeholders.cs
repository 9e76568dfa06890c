// Stand-in for the editor's serialized references (engine not available here): each public field of an engine object
// type on a game script that nothing set gets a blank placeholder named like the field (a child object, with the
// component the field's type needs; a blank asset), as the scene or prefab would have referenced one.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Placeholders
    {
        static readonly Assembly stubs = typeof(Object).Assembly;

        internal static void FillObject(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                Fill(c, new List<Type> { c.GetType() });
            }
        }

        static bool IsEngineType(Type t)
        {
            return typeof(Object).IsAssignableFrom(t);
        }

        // Public fields the editor shows: declared by the game, not hidden, not [NonSerialized].
        static IEnumerable<FieldInfo> EditorFields(Type t)
        {
            return t.GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => f.DeclaringType.Assembly != stubs && !f.IsInitOnly
                && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsDefined(typeof(HideInInspector)));
        }

        static void Fill(Component owner, List<Type> chain)
        {
            foreach (FieldInfo f in EditorFields(owner.GetType()))
            {
                Type ft = f.FieldType;
                object value = f.GetValue(owner);
                if (value != null && !(value is Object o && !o))
                {
                    continue;
                }
                if (ft.IsArray && IsEngineType(ft.GetElementType()))
                {
                    f.SetValue(owner, Array.CreateInstance(ft.GetElementType(), 0));
                }
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && IsEngineType(ft.GetGenericArguments()[0]))
                {
                    f.SetValue(owner, Activator.CreateInstance(ft));
                }
                else if (ft == typeof(GameObject))
                {
                    f.SetValue(owner, Child(owner, f.Name));
                }
                else if (typeof(Transform).IsAssignableFrom(ft))
                {
                    f.SetValue(owner, Child(owner, f.Name).transform);
                }
                else if (typeof(Component).IsAssignableFrom(ft))
                {
                    // A game script is no blank: the code that builds its owner hands it in.
                    if (ft.IsAbstract || chain.Contains(ft) || ft.Assembly != stubs)
                    {
                        continue;
                    }
                    Component c = Child(owner, f.Name).AddComponent(ft);
                    f.SetValue(owner, c);
                    var deeper = new List<Type>(chain) { ft };
                    foreach (Component other in c.gameObject.components.ToArray())
                    {
                        Fill(other, deeper);
                    }
                }
                else if (IsEngineType(ft) && !ft.IsAbstract && ft.GetConstructor(Type.EmptyTypes) != null)
                {
                    var asset = (Object)Activator.CreateInstance(ft);
                    asset.name = f.Name;
                    f.SetValue(owner, asset);
                }
            }
        }

        static GameObject Child(Component owner, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(owner.transform, false);
            return go;
        }
    }
}
