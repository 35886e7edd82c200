// Stand-in for the Unity engine (UnityEngine.Object, Component, Behaviour, MonoBehaviour, GameObject, Transform): shell, filled in by the core work.
namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject == null ? null : gameObject.transform; } }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component
    {
    }

    public class GameObject : Object
    {
        public Transform transform { get; internal set; }
    }
}
