// Stand-in for UnityEngine.MonoBehaviour: message state, Invoke and coroutines, run by the Engine frame loop.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool onEnableCalled;
        internal List<Invocation> invokes = new List<Invocation>();
        internal List<Coroutine> coroutines = new List<Coroutine>();

        internal class Invocation
        {
            public string method;
            public float left;
            public float repeat;
        }

        public void Invoke(string methodName, float time)
        {
            invokes.Add(new Invocation { method = methodName, left = time, repeat = -1 });
        }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            invokes.Add(new Invocation { method = methodName, left = time, repeat = repeatRate });
        }
        public void CancelInvoke() { invokes.Clear(); }
        public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.method == methodName); }
        public bool IsInvoking(string methodName) { return invokes.Exists(i => i.method == methodName); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine co = new Coroutine(routine);
            coroutines.Add(co);
            // Starts even on an inactive object, unlike Unity, which logs an error and starts
            // nothing.
            co.Step(this, 0);
            return co;
        }

    }
}
