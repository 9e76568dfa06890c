// Stand-in for Unity's prefab assets (engine not available here): builds a GameObject hierarchy, outside the scene, from
// a plain JSON view: {"name", "tag", "active", "components": ["Type", {"type": "Type", "member": value}], "children": [...]}.
// Members take JSON values; members of GameObject or component type take the path of an object in the view ("" = root).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class Views
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static GameObject Build(string json, string defaultName)
        {
            Engine.buildingPrefab++;
            try
            {
                var refs = new List<Action<Transform>>();
                GameObject root = Node(JObject.Parse(json), defaultName, null, refs);
                foreach (Action<Transform> resolve in refs)
                {
                    resolve(root.transform);
                }
                foreach (GameObject go in root.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToArray())
                {
                    Placeholders.FillObject(go);
                }
                return root;
            }
            finally
            {
                Engine.buildingPrefab--;
            }
        }

        static GameObject Node(JObject node, string defaultName, Transform parent, List<Action<Transform>> refs)
        {
            var go = new GameObject((string)node["name"] ?? defaultName);
            go.tag = (string)node["tag"] ?? "Untagged";
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            foreach (JToken item in node["components"] ?? new JArray())
            {
                string typeName = item.Type == JTokenType.String ? (string)item : (string)item["type"];
                Type type = Resolve(typeName);
                Component c = go.AddComponent(type);
                if (item is JObject values)
                {
                    foreach (JProperty p in values.Properties().Where(p => p.Name != "type"))
                    {
                        Set(c, p, refs);
                    }
                }
            }
            foreach (JToken child in node["children"] ?? new JArray())
            {
                Node((JObject)child, "GameObject", go.transform, refs);
            }
            if (node["active"] != null && !(bool)node["active"])
            {
                go.SetActive(false);
            }
            return go;
        }

        static void Set(Component c, JProperty p, List<Action<Transform>> refs)
        {
            MemberInfo m = null;
            for (Type t = c.GetType(); t != null && m == null; t = t.BaseType)
            {
                // Any field, private ones included, and any public property can be set from a
                // view, unlike Unity, which serializes only public or [SerializeField] fields and
                // no properties.
                m = (MemberInfo)t.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    ?? t.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
            }
            if (m == null)
            {
                // A key that matches no member throws here, while Unity drops serialized data that
                // no longer matches a field.
                throw new ArgumentException("View: " + c.GetType().Name + " has no member " + p.Name);
            }
            Type mt = m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType;
            Action<object> assign = v =>
            {
                if (m is FieldInfo fi)
                {
                    fi.SetValue(c, v);
                }
                else
                {
                    ((PropertyInfo)m).SetValue(c, v);
                }
            };
            Type element = mt.IsArray ? mt.GetElementType() : mt;
            if (element == typeof(GameObject) || typeof(Component).IsAssignableFrom(element))
            {
                refs.Add(root =>
                {
                    if (mt.IsArray)
                    {
                        string[] paths = p.Value.ToObject<string[]>();
                        Array arr = Array.CreateInstance(element, paths.Length);
                        for (int i = 0; i < paths.Length; i++)
                        {
                            arr.SetValue(Lookup(root, paths[i], element), i);
                        }
                        assign(arr);
                    }
                    else
                    {
                        assign(Lookup(root, (string)p.Value, element));
                    }
                });
            }
            else
            {
                assign(p.Value.ToObject(mt));
            }
        }

        static object Lookup(Transform root, string path, Type type)
        {
            Transform t = path == "" ? root : root.Find(path);
            object found = t == null ? null : type == typeof(GameObject) ? t.gameObject : (object)t.GetComponent(type);
            if (found == null)
            {
                throw new ArgumentException("View: no " + type.Name + " at path '" + path + "' in " + root.name);
            }
            return found;
        }

        internal static Type Resolve(string name)
        {
            lock (types)
            {
                if (!types.TryGetValue(name, out Type found))
                {
                    found = AppDomain.CurrentDomain.GetAssemblies()
                        .SelectMany(a =>
                        {
                            try
                            {
                                return a.GetTypes();
                            }
                            catch (ReflectionTypeLoadException e)
                            {
                                return e.Types.Where(t => t != null).ToArray();
                            }
                        })
                        .Where(t => typeof(Component).IsAssignableFrom(t) && (t.FullName == name || t.Name == name))
                        .OrderBy(t => t.IsNested)
                        .FirstOrDefault();
                    types[name] = found ?? throw new ArgumentException("View: unknown component type " + name);
                }
                return found;
            }
        }
    }
}
