// Stand-in for the Unity engine's camera component (UnityEngine.Camera): a plain holder of values, renders nothing.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float farClipPlane { get; set; } = 1000f;
    }
}
