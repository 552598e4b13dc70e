// Stand-in for Unity's 3D physics (PhysX): the few types the game names; nothing simulates.
namespace UnityEngine
{
    public class Rigidbody : Component { }

    public class Collider : Component
    {
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
    }

    public class Collision
    {
        public ContactPoint[] contacts { get; internal set; } = new ContactPoint[0];
    }

    public static class Physics
    {
        // nothing sets layer pairs to ignore each other here
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => false;
    }
}
