// Stand-in for UnityEngine.Coroutine: steps an IEnumerator once a frame, waiting on WaitForSeconds, WWW and nested routines.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        float wait;
        WWW www;
        internal bool done;

        internal Coroutine(IEnumerator routine) { stack.Push(routine); }

        /// <summary>Runs the routine until its next yield; dt is the scaled time since the last step.</summary>
        internal void Step(MonoBehaviour owner, float dt)
        {
            if (wait > 0)
            {
                wait -= dt;
                if (wait > 0)
                    return;
            }
            if (www != null && !www.isDone)
                return;
            www = null;
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                    stack.Clear();
                    break;
                }
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is WaitForSeconds w)
                    wait = w.seconds;
                else if (y is WWW ww)
                    www = ww;
                else if (y is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                // Any other yielded value, a Coroutine included, just resumes next frame; Unity
                // waits for a yielded Coroutine to finish.
                return;
            }
            done = true;
        }
    }
}
