// Stand-in for UnityEngine.Component: the part of a GameObject that knows its owner.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectRef;

        public GameObject gameObject { get { return gameObjectRef; } }
        public Transform transform { get { return gameObjectRef.transform; } }
        public string tag { get { return gameObjectRef.tag; } set { gameObjectRef.tag = value; } }
        public override string name { get { return gameObjectRef.name; } set { gameObjectRef.name = value; } }

        public T GetComponent<T>() { return gameObjectRef.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObjectRef.GetComponent(type); }
        /// <summary>
        /// Includes inactive objects; Unity's form without arguments searches only active ones.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T own = gameObjectRef.GetComponents<T>() is T[] a && a.Length > 0 ? a[0] : default(T);
            if (own != null)
                return own;
            foreach (Transform child in transform.children)
            {
                T found = child.GetComponentInChildren<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        public void BroadcastMessage(string method, object value, SendMessageOptions options)
        {
            if (!gameObjectRef.activeInHierarchy)
                return;
            gameObjectRef.SendMessage(method, value, options);
            foreach (Transform child in transform.children.ToArray())
                child.BroadcastMessage(method, value, options);
        }
    }
}
