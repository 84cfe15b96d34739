// Stand-in for UnityEngine.Resources: text files under Resources/ beside the program, prefabs from their data files or blank by behaviour class name, blank assets.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>The folder that holds the data files (Resources/ beside the program).</summary>
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type type)
        {
            path = path.Replace('\\', '/');
            string name = Path.GetFileName(path);
            string file = FindFile(path);
            if (file != null && (type == typeof(GameObject) || type == typeof(Object)) && PrefabFile.Holds(file))
                return Prefabs.FromFile(file, name);
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                if (file != null)
                    return new TextAsset(File.ReadAllBytes(file)) { name = name };
                if (type == typeof(TextAsset))
                    return null;
            }
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                Type behaviour = Prefabs.FindType(name);
                return behaviour == null ? null : Prefabs.Blank(behaviour);
            }
            return Prefabs.Asset(type, name);
        }

        static string FindFile(string path)
        {
            string dir = Path.Combine(root, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir))
                return null;
            foreach (string f in Directory.GetFiles(dir))
                if (Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path))
                    return f;
            return null;
        }
    }
}
