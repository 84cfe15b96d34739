// Stand-in for the engine's built-in components: renderers, 2D physics bodies and colliders (values only, no simulation), audio, text mesh, camera.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        public Mesh mesh = new Mesh();
    }

    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezeRotation = 4,
        FreezePosition = 3,
        FreezeAll = 7,
    }


    /// <summary>
    /// Values only: nothing moves the body by velocity or gravity, as Unity's physics would.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public float drag;
        public RigidbodyConstraints2D constraints;
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;
    }

    public class Collider2D : Component
    {
        public bool enabled = true;
        public Vector2 offset;
        public PhysicsMaterial2D sharedMaterial;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Bounds bounds
        {
            get { return new Bounds { center = transform.TransformPoint(offset), size = Vector3.Scale(size, transform.lossyScale) }; }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    /// <summary>What a collision message carries; the player's collide command or a test makes it.</summary>
    public class Collision2D
    {
        public GameObject gameObject;
        public Collider2D collider;
        public Transform transform { get { return gameObject.transform; } }

        public ContactPoint2D[] contacts;

        /// <summary>A contact with the other object, touching at its position.</summary>
        public Collision2D(GameObject other)
        {
            gameObject = other;
            collider = other.GetComponent<Collider2D>();
            // The one contact point is the other object's position, not where the shapes touch as
            // in Unity.
            contacts = new ContactPoint2D[] { new ContactPoint2D { point = other.transform.position } };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying turns true and stays so, even without a clip, unlike Unity.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }
}
