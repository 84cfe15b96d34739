// Stand-in for UnityEngine.Camera: an orthographic camera whose screen/world mapping is computed from its position, size, viewport rect and the screen.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public Rect rect = new Rect(0, 0, 1, 1);
        public Color backgroundColor = Color.black;


        public Rect pixelRect
        {
            get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
        }
        public float aspect { get { Rect p = pixelRect; return p.height == 0 ? 1 : p.width / p.height; } }

        /// <summary>
        /// Always orthographic, and the camera's rotation is ignored, unlike Unity.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Rect px = pixelRect;
            float vx = (p.x - px.x) / px.width * 2 - 1;
            float vy = (p.y - px.y) / px.height * 2 - 1;
            Vector3 c = transform.position;
            return new Vector3(c.x + vx * orthographicSize * aspect, c.y + vy * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Rect px = pixelRect;
            Vector3 c = transform.position;
            float vx = ((w.x - c.x) / (orthographicSize * aspect) + 1) / 2;
            float vy = ((w.y - c.y) / orthographicSize + 1) / 2;
            return new Vector3(px.x + vx * px.width, px.y + vy * px.height, w.z - c.z);
        }
    }
}
