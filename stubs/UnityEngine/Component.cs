// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (Unity isn't available here):
// coroutines, Invoke and the messages the engine loop (Engine) sends.
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal bool awoken;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public bool CompareTag(string t)
        {
            return gameObject.CompareTag(t);
        }

        public void SendMessage(string methodName, object value = null)
        {
            gameObject.SendMessage(methodName, value);
        }

        internal virtual void ResetForClone(GameObject owner)
        {
            gameObject = owner;
            awoken = false;
        }

        internal virtual void AwakeIfNeeded()
        {
            awoken = true;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;

        public bool isActiveAndEnabled
        {
            get { return enabled && !destroyed && gameObject.activeInHierarchy; }
        }

        /// <summary>The engine's own per-frame work for built-in behaviours (animation).</summary>
        internal virtual void EngineUpdate(float deltaTime) { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        internal override void ResetForClone(GameObject owner)
        {
            base.ResetForClone(owner);
            started = false;
        }

        internal override void AwakeIfNeeded()
        {
            if (awoken) return;
            awoken = true;
            Engine.CallMessage(this, "Awake", null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            IEnumerator routine = Engine.CallMessage(this, methodName, null) as IEnumerator;
            return routine == null ? null : Engine.StartCoroutine(this, routine, methodName);
        }

        /// <summary>
        /// In this stub, the coroutine starts even when the game object is inactive and runs up to
        /// its first yield at once. Unity logs an error and starts nothing when the game object is
        /// inactive.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine, null);
        }

        public void StopCoroutine(string methodName)
        {
            Engine.StopCoroutines(this, methodName);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutines(this, null);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.Invoke(this, methodName, time);
        }

        public void CancelInvoke()
        {
            Engine.CancelInvoke(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            Engine.CancelInvoke(this, methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return Engine.IsInvoking(this, methodName);
        }
    }
}
