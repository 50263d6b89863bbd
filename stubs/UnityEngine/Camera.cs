// Stand-in for UnityEngine (the Unity engine, not rebuilt): Camera as an axis-aligned orthographic view looking
// along +z, for mapping screen points (pixels, (0,0) = bottom-left of the viewport) to world points and back.
namespace UnityEngine
{
    public struct Ray
    {
        Vector3 m_origin, m_direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            m_origin = origin;
            m_direction = direction.normalized;
        }

        public Vector3 origin { get { return m_origin; } }
        public Vector3 direction { get { return m_direction; } }
    }

    public class Camera : Behaviour
    {
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);   // normalized viewport
        public Color backgroundColor { get; set; }
        public float depth { get; set; }

        float PixelW { get { return rect.width * Screen.width; } }
        float PixelH { get { return rect.height * Screen.height; } }
        public float aspect { get { return PixelH > 0f ? PixelW / PixelH : 1f; } }

        // The first enabled camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType(typeof(Camera)))
                    if (c.enabled && c.tag == "MainCamera") return c;
                return null;
            }
        }

        /// <summary>
        /// Always maps as an unrotated orthographic view, even with orthographic false or a turned
        /// camera, unlike Unity.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            float halfH = orthographicSize, halfW = orthographicSize * aspect;
            return new Vector3(cam.x + (position.x / PixelW - 0.5f) * 2f * halfW,
                               cam.y + (position.y / PixelH - 0.5f) * 2f * halfH,
                               cam.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            float halfH = orthographicSize, halfW = orthographicSize * aspect;
            return new Vector3(((position.x - cam.x) / (2f * halfW) + 0.5f) * PixelW,
                               ((position.y - cam.y) / (2f * halfH) + 0.5f) * PixelH,
                               position.z - cam.z);
        }

        /// <summary>
        /// The origin sits at the camera's own depth, not Unity's near clip plane, and the
        /// direction is fixed at +z.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), new Vector3(0f, 0f, 1f));
        }
    }
}
