// Stand-in for Vectrosity's VectorLine, VectorManager, EndCap, LineType, Joins and RefInt: a line keeps its points and settings; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public enum LineType
    {
        Continuous,
        Discrete,
        Points,
    }

    public enum Joins
    {
        Fill,
        Weld,
        None,
    }

    public enum EndCap
    {
        Front,
        Back,
        Both,
        Mirror,
        None,
    }

    public class RefInt
    {
        public int i;
        public RefInt(int value) { i = value; }
    }

    public class VectorLine
    {
        static readonly Dictionary<string, (EndCap, Material, Texture2D, Texture2D)> caps = new Dictionary<string, (EndCap, Material, Texture2D, Texture2D)>();

        public string name;
        public List<Vector2> points2;
        public List<Vector3> points3;
        public Material material;
        public float lineWidth;
        public LineType lineType;
        public Joins joins;
        public string endCap;
        public float capLength;

        public VectorLine(string name, List<Vector2> points, Material material, float width, LineType lineType, Joins joins)
        {
            this.name = name;
            points2 = points;
            this.material = material;
            lineWidth = width;
            this.lineType = lineType;
            this.joins = joins;
        }
        public VectorLine(string name, Vector2[] points, Material material, float width, LineType lineType, Joins joins)
            : this(name, new List<Vector2>(points), material, width, lineType, joins) { }

        protected VectorLine(bool usePoints, string name, Vector2[] points, Material material, float width)
            : this(name, new List<Vector2>(points), material, width, LineType.Points, Joins.None) { }
        protected VectorLine(bool usePoints, string name, List<Vector2> points, Material material, float width)
            : this(name, points, material, width, LineType.Points, Joins.None) { }
        protected VectorLine(bool usePoints, string name, Vector3[] points, Material material, float width)
            : this(usePoints, name, new List<Vector3>(points), material, width) { }
        protected VectorLine(bool usePoints, string name, List<Vector3> points, Material material, float width)
            : this(name, new List<Vector2>(), material, width, LineType.Points, Joins.None)
        {
            points3 = points;
        }

        /// <summary>Sets the number of points, keeping the first ones.</summary>
        public void Resize(int count)
        {
            while (points2.Count > count)
                points2.RemoveAt(points2.Count - 1);
            while (points2.Count < count)
                points2.Add(Vector2.zero);
        }

        /// <summary>
        /// Draw does nothing in this stub, whereas Vectrosity's Draw builds and renders the line's
        /// mesh.
        /// </summary>
        public void Draw() { }

        public static void SetEndCap(string name, EndCap capType, Material material, float offset, Texture2D front, Texture2D back)
        {
            caps[name] = (capType, material, front, back);
        }

        /// <summary>
        /// Destroy here only nulls the caller's reference, whereas Vectrosity's Destroy also
        /// destroys the line's drawing objects.
        /// </summary>
        public static void Destroy(ref VectorLine line) { line = null; }
    }

    public static class VectorManager
    {
        static readonly List<Transform> visible = new List<Transform>();

        public static void VisibilitySetup(Transform t, VectorLine line, out RefInt objectNumber)
        {
            visible.Add(t);
            objectNumber = new RefInt(visible.Count - 1);
        }

        public static void DrawArrayLine2(int i) { }

        public static void VisibilityRemove(int i)
        {
            if (i >= 0 && i < visible.Count)
                visible[i] = null;
        }
    }
}
