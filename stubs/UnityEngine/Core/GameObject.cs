// Stand-in for the Unity engine's UnityEngine.GameObject: components, activation and the messages it sends (Awake, OnEnable, OnDisable, OnDestroy).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool isAsset;
        internal bool dontDestroyOnLoad;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        internal GameObject(string name, bool live)
        {
            this.name = name;
            AttachComponent(new Transform(), false);
            if (live)
            {
                Engine.gameObjects.Add(this);
            }
            else
            {
                isAsset = true;
            }
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any int is taken here; Unity rejects layers outside 0 to 31.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Any string is taken here; Unity throws when the tag is not defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf
        {
            get { return activeSelfValue; }
            internal set { activeSelfValue = value; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || isAsset || !activeSelfValue)
                {
                    return false;
                }
                Transform parent = transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeSelfValue = value;
            if (was != activeInHierarchy)
            {
                PropagateActivation(activeInHierarchy);
            }
        }

        internal void PropagateActivation(bool active)
        {
            foreach (Component c in components.ToArray())
            {
                if (active)
                {
                    c.Activate();
                }
                else
                {
                    c.Deactivate();
                }
            }
            foreach (Transform child in transform.children.ToArray())
            {
                if (child.gameObject.activeSelfValue)
                {
                    child.gameObject.PropagateActivation(active);
                }
            }
        }

        /// <summary>Called once a clone has all its fields: runs Awake and OnEnable where active.</summary>
        internal void BecomeLive()
        {
            MarkLive();
            if (activeInHierarchy)
            {
                PropagateActivation(true);
            }
        }

        private void MarkLive()
        {
            isAsset = false;
            Engine.gameObjects.Add(this);
            foreach (Component c in components)
            {
                Engine.Track(c);
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.MarkLive();
            }
        }

        internal void AttachComponent(Component component, bool runMessages)
        {
            component.gameObject = this;
            components.Add(component);
            if (!isAsset)
            {
                Engine.Track(component);
            }
            if (runMessages && activeInHierarchy)
            {
                component.Activate();
            }
        }

        internal void RemoveComponent(Component component)
        {
            component.Deactivate();
            component.SendDestroy();
            components.Remove(component);
        }

        internal void DestroyHierarchy()
        {
            if (destroyed)
            {
                return;
            }
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.DestroyHierarchy();
            }
            foreach (Component c in components.ToArray())
            {
                c.Deactivate();
                c.SendDestroy();
            }
            transform.SetParent(null, true);
            destroyed = true;
            Engine.gameObjects.Remove(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>Adds the components that the type's RequireComponent attributes name first, as Unity does.</summary>
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                // Only m_Type0 is read here; Unity adds every type that a RequireComponent names.
                if (GetComponent(required.m_Type0) == null)
                {
                    AddComponent(required.m_Type0);
                }
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            AttachComponent(component, true);
            return component;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        /// <summary>Depth first, this object's own components first; inactive objects are skipped unless asked for.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            CollectInChildren(found, includeInactive);
            return found.ToArray();
        }

        private void CollectInChildren<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy && !isAsset)
            {
                return;
            }
            found.AddRange(components.OfType<T>());
            foreach (Transform child in transform.children)
            {
                child.gameObject.CollectInChildren(found, includeInactive);
            }
        }

        public T GetComponentInParent<T>()
        {
            // Inactive ancestors are searched here too; Unity's GetComponentInParent skips
            // inactive objects unless asked to include them.
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        /// <summary>Calls the named method on every MonoBehaviour of this object, with the value when the method takes one.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
            {
                // A method name that no script has is ignored silently here; Unity's SendMessage
                // logs an error by default when there is no receiver.
                Engine.Call(behaviour, methodName, value);
            }
        }

        /// <summary>An active GameObject by name, or by a path from a root such as "Root/Child".</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in Engine.LiveGameObjects())
            {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1])
                {
                    continue;
                }
                Transform t = go.transform;
                bool matches = true;
                for (int i = parts.Length - 2; i >= 0 && matches; i--)
                {
                    t = t.parent;
                    matches = t != null && t.name == parts[i];
                }
                if (matches && (!name.StartsWith("/") || t.parent == null))
                {
                    return go;
                }
            }
            return null;
        }
    }
}
