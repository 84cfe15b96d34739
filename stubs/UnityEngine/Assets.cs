// Stand-in for the engine's asset types (TextAsset, Sprite, Texture, Texture2D, Material, Shader, AudioClip, Font, PhysicsMaterial2D, Mesh): blank placeholders that keep their values.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public byte[] bytes { get; private set; }
        public string text { get { return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); } }

        public TextAsset() : this(new byte[0]) { }
        public TextAsset(byte[] data) { bytes = data; }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Sprite : Object
    {
        /// <summary>
        /// A fixed size here; Unity takes it from the texture.
        /// </summary>
        public Rect rect = new Rect(0, 0, 64, 64);
        public float pixelsPerUnit = 100;
    }

    public class Shader : Object
    {
        /// <summary>
        /// Returns a shader for any name; Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Shader shader;

        public Material() { }
        public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
        public Material(Material source) { color = source.color; mainTexture = source.mainTexture; shader = source.shader; }
    }

    public class AudioClip : Object
    {
    }

    public class Font : Object
    {
    }

    public class PhysicsMaterial2D : Object
    {
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
        public Color[] colors = new Color[0];
    }
}
