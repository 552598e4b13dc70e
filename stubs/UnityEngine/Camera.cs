// Stand-in for Unity's Camera: real orthographic projection from the transform's position and z rotation; nothing renders.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [field: SerializeField] public bool orthographic { get; set; } = true;
        [field: SerializeField] public float orthographicSize { get; set; } = 5f;
        [field: SerializeField] public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        [field: SerializeField] public float nearClipPlane { get; set; } = 0.3f;
        [field: SerializeField] public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f); // normalized viewport

        public static Camera main
        {
            get
            {
                foreach (var c in Host.Live<Camera>())
                    if (c.enabled && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
        public int pixelWidth => (int)pixelRect.width;
        public int pixelHeight => (int)pixelRect.height;
        public float aspect => (float)pixelWidth / pixelHeight;

        // Camera space: x right, y up, z forward (the camera looks along world +z, turned only about z).
        Vector3 ToCamera(Vector3 world)
        {
            var d = world - transform.position;
            float a = -transform.eulerAngles.z * Mathf.Deg2Rad, c = Mathf.Cos(a), s = Mathf.Sin(a);
            return new Vector3(d.x * c - d.y * s, d.x * s + d.y * c, d.z);
        }

        Vector3 FromCamera(Vector3 local)
        {
            float a = transform.eulerAngles.z * Mathf.Deg2Rad, c = Mathf.Cos(a), s = Mathf.Sin(a);
            return transform.position + new Vector3(local.x * c - local.y * s, local.x * s + local.y * c, local.z);
        }

        /// <summary>
        /// Projects orthographically whatever orthographic says, unlike Unity, which projects with
        /// perspective from the field of view when orthographic is false.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var p = ToCamera(position);
            return new Vector3(p.x / (2f * orthographicSize * aspect) + 0.5f, p.y / (2f * orthographicSize) + 0.5f, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position); Rect r = pixelRect;
            return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect r = pixelRect;
            float vx = (position.x - r.x) / r.width - 0.5f, vy = (position.y - r.y) / r.height - 0.5f;
            return FromCamera(new Vector3(vx * 2f * orthographicSize * aspect, vy * 2f * orthographicSize, position.z));
        }

        public Ray ScreenPointToRay(Vector3 position)
            => new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), Vector3.forward);
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
            => cam ? (Vector2)cam.WorldToScreenPoint(worldPoint) : (Vector2)worldPoint;
    }
}
