// Stand-in for the Unity engine's physics components (UnityEngine.Collider, BoxCollider, CharacterController, Rigidbody): plain holders of values, nothing is simulated.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger { get; set; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public class CharacterController : Collider
    {
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool freezeRotation { get; set; }
    }
}
