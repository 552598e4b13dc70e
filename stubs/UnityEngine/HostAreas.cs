// Stand-in for the Unity player's part around the components: screen settings, cursor readout, 2D contacts, resets.
using UnityEngine.Cloud.Analytics;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static partial class Host
    {
        // The player's screen (default 1024×768 at 96 dpi); Screen.SetResolution changes width/height too.
        public static int screenWidth { get => Screen.width; set => Screen.width = value; }
        public static int screenHeight { get => Screen.height; set => Screen.height = value; }
        public static float screenDpi { get => Screen.dpi; set => Screen.dpi = value; }

        // The cursor the game last set with Cursor.SetCursor (null: the system cursor).
        public static Texture2D cursorTexture => Cursor.texture;

        // A contact starts: OnCollisionEnter2D (OnTriggerEnter2D(Collider2D) when either is a trigger) to both sides.
        // relativeVelocity is as a sees it; b gets its negation. Pairs joined by Physics2D.IgnoreCollision are skipped.
        public static void Collide(Collider2D a, Collider2D b, Vector2 relativeVelocity) => Contact(a, b, relativeVelocity, true);

        // The contact ends: OnCollisionExit2D (OnTriggerExit2D) to both sides.
        public static void Separate(Collider2D a, Collider2D b) => Contact(a, b, Vector2.zero, false);

        static void Contact(Collider2D a, Collider2D b, Vector2 v, bool enter)
        {
            if (Physics2D.GetIgnoreCollision(a, b)) return;
            bool trigger = a.isTrigger || b.isTrigger;
            // the contact: the point of a's bounds nearest b's centre
            Bounds ab = a.bounds; Vector3 c = b.bounds.center;
            var p = new Vector2(Mathf.Clamp(c.x, ab.min.x, ab.max.x), Mathf.Clamp(c.y, ab.min.y, ab.max.y));
            var n = ((Vector2)ab.center - (Vector2)c).normalized;
            foreach (var (self, other, rv, normal) in new[] { (a, b, v, n), (b, a, -v, -n) })
            {
                object arg = other;
                if (!trigger)
                    arg = new Collision2D
                    {
                        collider = other, otherCollider = self, relativeVelocity = rv,
                        contacts = enter ? new[] { new ContactPoint2D { point = p, normal = normal, collider = other, otherCollider = self } } : new ContactPoint2D[0]
                    };
                string message = (trigger ? "OnTrigger" : "OnCollision") + (enter ? "Enter2D" : "Exit2D");
                self.gameObject.Message(message, arg);
                var body = self.attachedRigidbody;
                if (body && body.gameObject != self.gameObject) body.gameObject.Message(message, arg);
            }
        }

        static partial void ResetAreas()
        {
            Screen.Reset();
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
            Physics2D.Reset();
            EventSystem.Reset();
            Shader.Reset();
            UnityAnalytics.Reset();
        }
    }
}
