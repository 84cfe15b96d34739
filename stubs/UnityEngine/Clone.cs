// Part of the engine stand-in: Instantiate's deep copy. Serialized fields are copied, and references into the copied tree point into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Clone
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Copy(Object original)
        {
            if (original is GameObject go)
                return CopyTree(go);
            if (original is Component c)
            {
                GameObject copy = CopyTree(c.gameObject);
                return copy.components[c.gameObject.components.IndexOf(c)];
            }
            Object o = original.ShallowCopy();
            o.name = original.name + "(Clone)";
            return o;
        }

        static GameObject CopyTree(GameObject root)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<GameObject> src = Engine.Subtree(root);
            foreach (GameObject g in src)
            {
                GameObject ng = new GameObject(g.name, true);
                ng.tag = g.tag;
                ng.layer = g.layer;
                ng.activeSelfValue = g.activeSelfValue;
                ng.placeholder = g.placeholder;
                ng.components.Clear();
                map[g] = ng;
                foreach (Component c in g.components)
                {
                    Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                    nc.gameObjectRef = ng;
                    ng.components.Add(nc);
                    map[c] = nc;
                }
            }
            foreach (GameObject g in src)
            {
                GameObject ng = (GameObject)map[g];
                if (g != root)
                {
                    ng.transform.parentRef = ((GameObject)map[g.transform.parent.gameObject]).transform;
                    ng.transform.parentRef.children.Add(ng.transform);
                }
                for (int i = 0; i < g.components.Count; i++)
                    CopyFields(g.components[i], ng.components[i], map);
            }
            GameObject copy = (GameObject)map[root];
            copy.name = root.name + "(Clone)";
            foreach (GameObject g in src)
                ((GameObject)map[g]).isAsset = false;
            Engine.ActiveChanged(copy);
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool engineType = from.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour))
                    continue;
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (f.Name == "parentRef" || f.Name == "children")
                        continue;
                    if (!engineType && !Serialized(f))
                        continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType))
                        continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        /// <summary>What the engine would serialize: public or [SerializeField], not [NonSerialized], not an interface or dictionary.</summary>
        internal static bool Serialized(FieldInfo f)
        {
            if (f.IsNotSerialized || f.IsInitOnly || f.FieldType.IsInterface)
                return false;
            if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() != typeof(List<>))
                return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o)
                return map.TryGetValue(o, out Object m) ? m : o;
            if (v is Array arr)
            {
                Array na = (Array)arr.Clone();
                for (int i = 0; i < na.Length; i++)
                    if (na.GetValue(i) is Object e && map.TryGetValue(e, out Object me))
                        na.SetValue(me, i);
                return na;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                IList nl = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in list)
                    nl.Add(e is Object eo && map.TryGetValue(eo, out Object me) ? me : e);
                return nl;
            }
            // Other plain class instances are shared with the original, whereas Unity deep-copies
            // fields of [Serializable] classes so the clone gets its own.
            return v;
        }
    }
}
