// Stand-in for UnityEngine.GameObject: name, tag, layer, active state, components and Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool isAsset;        // a prefab from Resources: not in the scene, runs no messages
        internal bool placeholder;    // stands where a missing prefab or scene object would be
        internal bool keepOnLoad;     // DontDestroyOnLoad: a scene load leaves it
        string goName;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool asAsset)
        {
            goName = name;
            isAsset = asAsset;
            // Every object gets a RectTransform, where a new Unity GameObject gets a plain
            // Transform.
            components.Add(new RectTransform { gameObjectRef = this });
            if (!asAsset)
                Engine.Register(this);
        }

        public override string name { get { return goName; } set { goName = value; } }
        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return (Transform)components[0]; } }

        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (!t.gameObject.activeSelfValue)
                        return false;
                return true;
            }
        }
        /// <summary>In the running scene (not a prefab asset, not destroyed).</summary>
        internal bool inScene { get { return !destroyed && !transform.root.gameObject.isAsset; } }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
                return;
            bool before = activeInHierarchy;
            activeSelfValue = value;
            if (before != activeInHierarchy)
                Engine.ActiveChanged(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectRef = this;
            components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed)
                    return c;
            // On a placeholder a missing concrete component is added and returned; Unity's
            // GetComponent gives null.
            if (placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface)
                return AddComponent(type);
            return null;
        }
        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
                if (c is T t && !c.destroyed)
                    list.Add(t);
            return list.ToArray();
        }
        public T GetComponentInChildren<T>() { return transform.GetComponentInChildren<T>(); }

        public void SendMessage(string method, object value, SendMessageOptions options)
        {
            // options is ignored: Unity logs an error under RequireReceiver when no method
            // answers.
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb)
                    Messages.Send(mb, method, value);
        }

        /// <summary>The active scene object of that name, or null.</summary>
        public static GameObject Find(string name)
        {
            // Whole names only; Unity also reads a name with slashes as a hierarchy path.
            foreach (GameObject go in Engine.SceneObjects())
                if (go.name == name && go.activeInHierarchy)
                    return go;
            return null;
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver,
    }
}
