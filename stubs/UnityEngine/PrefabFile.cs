// Part of the engine stand-in: a prefab's data file, built as the engine deserialises a prefab. The XML root element names
// the behaviour class. An attribute sets a field of the component; name and tag set its GameObject's.
// A child element named after a field fills it: with prefab="Type" a new sub-prefab carrying that behaviour, with res="path"
// a resource, else the field's own placeholder, whose values it sets; repeated, it fills an array. A child element named
// after a component type (the project's or the engine's) sets that component's values; <GameObject> adds a child object
// (prefab="Type" or name="...").
// Attribute values: numbers, booleans, enum names, "r,g,b[,a]" colours, "x,y" vectors, lists split by ';',
// an art array by its length alone, and an object reference as a path from the prefab's root ("/" is the root itself).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace UnityEngine
{
    internal static class PrefabFile
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>True when the file is XML whose root element names a behaviour class.</summary>
        internal static bool Holds(string file)
        {
            if (!file.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
                return false;
            using (XmlReader r = XmlReader.Create(file))
            {
                r.MoveToContent();
                return Prefabs.FindType(r.Name) != null;
            }
        }

        internal static GameObject Load(string file, string name)
        {
            XElement e = XElement.Load(file);
            return Build(e, Prefabs.FindType(e.Name.LocalName), name);
        }

        static GameObject Build(XElement e, Type type, string name)
        {
            GameObject go = Prefabs.Make(type, name);
            Apply(e, go.GetComponent(type), go);
            return go;
        }

        static void Apply(XElement e, Component c, GameObject root)
        {
            GameObject go = c.gameObject;
            foreach (XAttribute a in e.Attributes())
            {
                string n = a.Name.LocalName;
                if (n == "name")
                    go.name = a.Value;
                else if (n == "tag")
                    go.tag = a.Value;
                else if (n != "prefab" && n != "res")
                {
                    FieldInfo f = Field(c.GetType(), n) ?? throw new FormatException("No field " + n + " on " + c.GetType().Name);
                    f.SetValue(c, Parse(a.Value, f.FieldType, root));
                }
            }
            foreach (IGrouping<string, XElement> g in e.Elements().GroupBy(x => x.Name.LocalName))
            {
                FieldInfo f = Field(c.GetType(), g.Key);
                if (g.Key == "GameObject")
                {
                    foreach (XElement x in g)
                        AddChild(x, go.transform, root);
                }
                else if (f != null)
                    f.SetValue(c, Fill(g.ToList(), f.FieldType, f.GetValue(c), root));
                else
                {
                    Type t = Prefabs.FindType(g.Key) ?? Prefabs.FindType("UnityEngine." + g.Key) ?? throw new FormatException("No field or component " + g.Key + " on " + c.GetType().Name);
                    foreach (XElement x in g)
                        Apply(x, go.GetComponent(t) ?? go.AddComponent(t), root);
                }
            }
        }

        static void AddChild(XElement x, Transform parent, GameObject root)
        {
            string prefab = (string)x.Attribute("prefab");
            GameObject child = prefab != null ? Prefabs.Make(Prefabs.FindType(prefab), prefab) : new GameObject((string)x.Attribute("name"), true) { placeholder = true };
            child.transform.SetParent(parent, false);
            Apply(x, prefab != null ? child.GetComponent(Prefabs.FindType(prefab)) : child.transform, root);
        }

        /// <summary>The value of an object field from its elements: one, or an array of them.</summary>
        static object Fill(List<XElement> xs, Type type, object existing, GameObject root)
        {
            if (type.IsArray)
            {
                Array arr = Array.CreateInstance(type.GetElementType(), xs.Count);
                for (int i = 0; i < xs.Count; i++)
                    arr.SetValue(One(xs[i], type.GetElementType(), null, root), i);
                return arr;
            }
            return One(xs.Single(), type, existing, root);
        }

        static object One(XElement x, Type type, object existing, GameObject root)
        {
            string prefab = (string)x.Attribute("prefab"), res = (string)x.Attribute("res");
            if (prefab != null)
            {
                Type t = Prefabs.FindType(prefab) ?? throw new FormatException("No behaviour class " + prefab);
                return As(Build(x, t, prefab), type);
            }
            if (res != null)
                return Resources.Load(res, type);
            if (existing is GameObject go)
                Apply(x, go.transform, root);
            else if (existing is Component c)
                Apply(x, c, root);
            else
                throw new FormatException(x.Name.LocalName + " has no object to set");
            return existing;
        }

        static object Parse(string v, Type type, GameObject root)
        {
            if (type.IsEnum)
                return Enum.Parse(type, v);
            if (type == typeof(Color) || type == typeof(Vector2))
            {
                float[] f = v.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                if (type == typeof(Vector2))
                    return new Vector2(f[0], f[1]);
                return new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1);
            }
            if (type.IsArray)
            {
                Type e = type.GetElementType();
                bool art = typeof(Object).IsAssignableFrom(e) && e != typeof(GameObject) && !typeof(Component).IsAssignableFrom(e);
                string[] parts = art ? new string[int.Parse(v)] : v.Split(';');
                Array arr = Array.CreateInstance(e, parts.Length);
                for (int i = 0; i < parts.Length; i++)
                    arr.SetValue(art ? Prefabs.Asset(e, i.ToString()) : Parse(parts[i], e, root), i);
                return arr;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                string path = v.Trim('/');
                return As(path == "" ? root : root.transform.Find(path).gameObject, type);
            }
            return Convert.ChangeType(v, type, CultureInfo.InvariantCulture);
        }

        static object As(GameObject go, Type type)
        {
            return type == typeof(GameObject) ? (object)go : go.GetComponent(type);
        }

        static FieldInfo Field(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Flags);
                if (f != null)
                    return f;
            }
            return null;
        }
    }
}
