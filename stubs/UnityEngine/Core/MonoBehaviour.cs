// Stand-in for UnityEngine's MonoBehaviour: messages by name, coroutines and Invoke (engine stand-in).
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;

        internal override void Sync()
        {
            if (!alive || go.sleeping || go.template) return;
            if (!awoken && go.activeInHierarchy) { awoken = true; Call("Awake"); }
            bool on = alive && awoken && _enabled && go.activeInHierarchy;
            if (on != live) { live = on; Call(on ? "OnEnable" : "OnDisable"); }
            if (!go.activeInHierarchy) StopAllCoroutines();
        }

        // Calls a parameterless method by name, private ones too; an exception is logged and play goes on.
        internal void Call(string method)
        {
            var m = Engine.Method(GetType(), method);
            if (m == null) return;
            // Any message that returns IEnumerator runs as a coroutine here, whereas Unity allows
            // this only for some, such as Start, and rejects Update.
            try { if (m.Invoke(this, null) is IEnumerator e) StartCoroutine(e); }
            catch (Exception e) { Debug.LogException(e is System.Reflection.TargetInvocationException t ? t.InnerException : e); }
        }

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var c = new Coroutine { routine = routine, owner = this };
            Engine.coroutines.Add(c);
            Engine.Advance(c);
            return c;
        }
        public Coroutine StartCoroutine(string methodName) =>
            StartCoroutine((IEnumerator)Engine.Method(GetType(), methodName).Invoke(this, null));
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopAllCoroutines() { foreach (var c in Engine.coroutines) if (ReferenceEquals(c.owner, this)) c.done = true; }

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Engine.now + time, repeat = repeatRate });
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.method == methodName);
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal object wait;
        internal double until;
        internal int frame;
        internal bool done;
        internal Coroutine waiter;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}
