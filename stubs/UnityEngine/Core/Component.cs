// Stand-in for the Unity engine's UnityEngine.Component, Behaviour and MonoBehaviour: lifecycle flags, coroutines and Invoke.
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal bool awoken;
        internal bool onEnableCalled;

        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            // With no GameObject this gives null; in Unity every component has one.
            get { return gameObject == null ? null : gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject == null ? base.name : gameObject.name; }
            set { if (gameObject == null) { base.name = value; } else { gameObject.name = value; } }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return gameObject.GetComponentInParent<T>();
        }

        public void SendMessage(string methodName, object value = null)
        {
            gameObject.SendMessage(methodName, value);
        }

        /// <summary>Awake the first time its object is active, then OnEnable when enabled.</summary>
        internal void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                Engine.Call(this, "Awake", null);
            }
            if (this is Behaviour b && b.enabledValue && !onEnableCalled && !destroyed && gameObject.activeInHierarchy)
            {
                onEnableCalled = true;
                Engine.Call(this, "OnEnable", null);
            }
        }

        internal void Deactivate()
        {
            if (onEnableCalled)
            {
                onEnableCalled = false;
                Engine.Call(this, "OnDisable", null);
            }
            Engine.StopCoroutines(this, null);
        }

        internal void SendDestroy()
        {
            if (awoken)
            {
                Engine.Call(this, "OnDestroy", null);
            }
            destroyed = true;
            Engine.Untrack(this);
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value)
                {
                    return;
                }
                enabledValue = value;
                if (!awoken || destroyed || gameObject == null || !gameObject.activeInHierarchy)
                {
                    return;
                }
                if (value && !onEnableCalled)
                {
                    onEnableCalled = true;
                    Engine.Call(this, "OnEnable", null);
                }
                else if (!value && onEnableCalled)
                {
                    onEnableCalled = false;
                    Engine.Call(this, "OnDisable", null);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public static void print(object message)
        {
            Debug.Log(message);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var routine = (IEnumerator)Engine.Invoke(this, methodName, value);
            return Engine.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            Engine.StopCoroutines(this, c => c.methodName == methodName);
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutines(this, null);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.ScheduleInvoke(this, methodName, time);
        }
    }
}
