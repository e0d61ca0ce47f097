// Stands in for the Unity engine's API: Component, Behaviour and MonoBehaviour (coroutines, Invoke).
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObject_;

        public GameObject gameObject { get { return gameObject_; } }
        public Transform transform { get { return gameObject_?.transform; } }

        public override string name
        {
            get { return gameObject_?.name; }
            set { if (gameObject_ != null) gameObject_.name = value; }
        }

        public T GetComponent<T>() { return gameObject_.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject_.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObject_.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObject_.GetComponentInChildren<T>(); }
        public void SendMessage(string methodName, object value = null) { gameObject_.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        internal bool enabled_ = true;

        // Setting it sends OnEnable/OnDisable when the object is active; Update/LateUpdate run only while enabled.
        public bool enabled
        {
            get { return enabled_; }
            set
            {
                if (enabled_ == value) return;
                enabled_ = value;
                if (this is MonoBehaviour mb) Runtime.Sync(mb);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, on, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Runtime.StartCoroutine(this, routine, null); }

        public Coroutine StartCoroutine(string methodName) { return Runtime.StartCoroutine(this, methodName, null, false); }

        public Coroutine StartCoroutine(string methodName, object value) { return Runtime.StartCoroutine(this, methodName, value, true); }

        public void StopCoroutine(string methodName) { Runtime.StopCoroutines(this, c => c.methodName == methodName); }

        public void StopCoroutine(IEnumerator routine) { Runtime.StopCoroutines(this, c => c.routine == routine); }

        public void StopCoroutine(Coroutine routine) { Runtime.StopCoroutines(this, c => c == routine); }

        public void StopAllCoroutines() { Runtime.StopCoroutines(this, c => true); }

        public void Invoke(string methodName, float time) { Runtime.invokes.Add(new Runtime.Invocation { owner = this, name = methodName, at = Time.time + time, frame = Time.frameCount }); }

        public void CancelInvoke(string methodName) { Runtime.invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.name == methodName); }

        public void CancelInvoke() { Runtime.invokes.RemoveAll(i => ReferenceEquals(i.owner, this)); }

        public bool IsInvoking(string methodName) { return Runtime.invokes.Exists(i => ReferenceEquals(i.owner, this) && i.name == methodName); }
    }
}
