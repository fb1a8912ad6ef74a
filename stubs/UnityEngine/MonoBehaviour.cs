// Stands in for the Unity engine: MonoBehaviour with coroutines and Invoke, and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Runs each coroutine as a stack of enumerators registered with Engine, advanced to its first
    /// yield at once, and queues Invoke calls in Engine with a due time and repeat rate.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Start(routine, null);
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var m = Engine.Methods(GetType(), methodName).FirstOrDefault();
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var args = m.GetParameters().Length == 1 ? new[] { value } : new object[0];
            return Start((IEnumerator)m.Invoke(this, args), methodName);
        }
        Coroutine Start(IEnumerator routine, string name)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + gameObject.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this, name = name, root = routine };
            c.stack.Push(routine);
            Engine.routines.Add(c);
            c.Advance();
            return c;
        }
        /// <summary>
        /// Only the name form exists here; Unity can also stop a coroutine by its IEnumerator or
        /// Coroutine.
        /// </summary>
        public void StopCoroutine(string methodName) => Engine.StopRoutines(c => c.owner == this && c.name == methodName);
        public void StopAllCoroutines() => Engine.StopRoutines(c => c.owner == this);

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Engine.Invocation { owner = this, name = methodName, due = Engine.time + time, rate = repeatRate });
        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.owner == (object)this);
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == (object)this && i.name == methodName);
    }

    public class YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string name;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal double until;
        internal int frame;
        internal bool done;

        // Runs the routine up to its next yield; a yielded enumerator runs nested in it.
        internal void Advance()
        {
            frame = Engine.CurrentFrame;
            while (stack.Count > 0)
            {
                var e = stack.Peek();
                try
                {
                    if (!e.MoveNext()) { stack.Pop(); continue; }
                }
                catch (Exception ex) { Engine.Report(ex); break; }
                wait = e.Current;
                if (wait is IEnumerator n) { stack.Push(n); continue; }
                if (wait is WaitForSeconds w) until = Engine.time + w.seconds;
                return;
            }
            done = true;
        }

        internal bool Ready(bool endOfFrame) =>
            endOfFrame ? wait is WaitForEndOfFrame
            : wait is not WaitForEndOfFrame && frame < Engine.frame && (wait is not WaitForSeconds || Engine.time + 1e-6 >= until) && (wait is not Coroutine c || c.done);
    }
}
