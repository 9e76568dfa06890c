// Stand-in for UnityEngine.Resources (engine not available here): loads from a Resources folder on disk. Text files come
// back as TextAsset, prefab views (.prefab) as a GameObject outside the scene, art (sprites, textures, clips) as blanks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] textExtensions = { ".txt", ".json", ".bytes" };
        static readonly Dictionary<(Type, string), Object> loaded = new Dictionary<(Type, string), Object>();

        // The folder Resources.Load reads; tests may point it elsewhere.
        public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type type)
        {
            if (loaded.TryGetValue((type, path), out Object cached) || loaded.TryGetValue((null, path), out cached))
            {
                return type.IsInstanceOfType(cached) ? cached : null;
            }
            Object found = null;
            string file = Path.Combine(Folder, path);
            if (type.IsAssignableFrom(typeof(TextAsset)) && textExtensions.Select(e => file + e).FirstOrDefault(File.Exists) is string text)
            {
                found = new TextAsset(File.ReadAllText(text)) { name = Path.GetFileName(path) };
            }
            else if (type.IsAssignableFrom(typeof(GameObject)) && File.Exists(file + ".prefab"))
            {
                found = Views.Build(File.ReadAllText(file + ".prefab"), Path.GetFileName(path));
            }
            else if (type != typeof(Object) && Blank(type))
            {
                found = (Object)Activator.CreateInstance(type);
                found.name = path;
            }
            if (found != null)
            {
                loaded[(found is TextAsset || found is GameObject ? null : type, path)] = found;
            }
            return found;
        }

        // Art is not shipped: a typed load of an asset type gives a blank one.
        static bool Blank(Type type)
        {
            return !type.IsAbstract && typeof(Object).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type)
                && type != typeof(GameObject) && type != typeof(TextAsset) && type.GetConstructor(Type.EmptyTypes) != null;
        }

        public static Object[] LoadAll(string path)
        {
            return LoadAll(path, typeof(Object));
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return LoadAll(path, typeof(T)).Cast<T>().ToArray();
        }

        // The files of a folder; for art (none ships) a single blank.
        public static Object[] LoadAll(string path, Type type)
        {
            string dir = Path.Combine(Folder, path);
            var found = new List<Object>();
            if (Directory.Exists(dir))
            {
                foreach (string f in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal))
                {
                    Object o = Load(Path.Combine(path, Path.GetFileNameWithoutExtension(f)).Replace('\\', '/'), type);
                    if (o != null && !found.Contains(o))
                    {
                        found.Add(o);
                    }
                }
            }
            else if (Blank(type))
            {
                found.Add(Load(path, type));
            }
            return found.ToArray();
        }
    }
}
