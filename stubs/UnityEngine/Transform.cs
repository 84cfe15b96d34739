// Stand-in for UnityEngine.Transform: the parent chain, children, and 2D position, rotation about z, and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentRef;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent
        {
            get { return parentRef; }
            set { SetParent(value, true); }
        }
        public Transform root { get { return parentRef == null ? this : parentRef.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale, euler = eulerAngles;
            bool wasActive = gameObject.activeInHierarchy, wasInScene = gameObject.inScene;
            if (parentRef != null)
                parentRef.children.Remove(this);
            parentRef = p;
            if (p != null)
                p.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                eulerAngles = euler;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (wasActive != gameObject.activeInHierarchy || wasInScene != gameObject.inScene)
                Engine.ActiveChanged(gameObject);
        }

        /// <summary>A child by name, or by a path of names separated by '/'.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children)
                    if (c.name == part) { next = c; break; }
                if (next == null)
                    return null;
                t = next;
            }
            return t;
        }

        public Vector3 lossyScale
        {
            get { return parentRef == null ? localScale : Vector3.Scale(parentRef.lossyScale, localScale); }
        }
        public Vector3 eulerAngles
        {
            get { return parentRef == null ? localEulerAngles : Wrap(parentRef.eulerAngles + localEulerAngles); }
            set { localEulerAngles = parentRef == null ? value : Wrap(value - parentRef.eulerAngles); }
        }
        public Vector3 position
        {
            get { return parentRef == null ? localPosition : parentRef.TransformPoint(localPosition); }
            set { localPosition = parentRef == null ? value : parentRef.InverseTransformPoint(value); }
        }
        /// <summary>The local y axis in world space (2D: a rotation about z).</summary>
        public Vector3 up
        {
            get { float a = eulerAngles.z * Mathf.Deg2Rad; return new Vector3(-Mathf.Sin(a), Mathf.Cos(a), 0); }
            set { Vector3 e = eulerAngles; e.z = Mathf.Atan2(-value.x, value.y) * Mathf.Rad2Deg; eulerAngles = Wrap(e); }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 s = Vector3.Scale(lossyScale, p);
            float a = eulerAngles.z * Mathf.Deg2Rad;
            Vector3 r = new Vector3(s.x * Mathf.Cos(a) - s.y * Mathf.Sin(a), s.x * Mathf.Sin(a) + s.y * Mathf.Cos(a), s.z);
            return position + r;
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 d = p - position;
            float a = -eulerAngles.z * Mathf.Deg2Rad;
            Vector3 r = new Vector3(d.x * Mathf.Cos(a) - d.y * Mathf.Sin(a), d.x * Mathf.Sin(a) + d.y * Mathf.Cos(a), d.z);
            Vector3 s = lossyScale;
            return new Vector3(Div(r.x, s.x), Div(r.y, s.y), Div(r.z, s.z));
        }

        public void Rotate(float x, float y, float z) { localEulerAngles = Wrap(localEulerAngles + new Vector3(x, y, z)); }

        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }
        static Vector3 Wrap(Vector3 e)
        {
            return new Vector3(((e.x % 360) + 360) % 360, ((e.y % 360) + 360) % 360, ((e.z % 360) + 360) % 360);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 offsetMin;
        public Vector2 offsetMax;

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}
