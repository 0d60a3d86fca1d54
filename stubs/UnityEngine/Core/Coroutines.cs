// Stand-in for Unity's coroutine scheduler and yield instructions (Coroutine, WaitForSeconds, CustomYieldInstruction, ...).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string method;     // set when started by name
        internal bool done, completed;       // done: stopped or completed; completed: ran to its end
        internal object wait;                // what the last step yielded
        internal int frame;                  // frame of that yield (end-of-frame waits: the frame to resume at)
        internal double until;               // WaitForSeconds: game time to resume at
        internal Coroutine child;            // nested coroutine being waited for
        internal List<Coroutine> waiters;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            this.owner = owner; this.routine = routine; this.method = method;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    // Anything yielded that is an IEnumerator (this class, WWW, a tween's WaitForCompletion, a nested
    // routine) runs as a nested coroutine: it is stepped once a frame until MoveNext returns false.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) => this.predicate = predicate;
        public override bool keepWaiting => predicate();
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        double until = -1;
        public WaitForSecondsRealtime(float time) => waitTime = time;
        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.unscaledNow + waitTime;
                if (Time.unscaledNow + 1e-5 < until) return true;
                until = -1;
                return false;
            }
        }
    }

    internal static class Scheduler
    {
        // Runs the routine at once up to its first yield, as Unity does.
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
        {
            var c = new Coroutine(owner, routine, method);
            EngineHost.coroutines.Add(c);
            owner.routines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                bool more;
                try { more = c.routine.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(c); return; }
                if (!more) { Complete(c); return; }        // ended, even if its step disabled its object
                if (c.done) return;                       // stopped during its own step
                object y = c.routine.Current;
                if (y is IEnumerator nested) y = Start(c.owner, nested, null);
                if (y is Coroutine k)
                {
                    if (k.completed) continue;
                    // A stopped child never completes, so its waiter stays suspended (Unity's behaviour).
                    c.child = k;
                    (k.waiters ??= new List<Coroutine>()).Add(c);
                    return;
                }
                c.wait = y;
                c.frame = Time.frameCount;
                if (y is WaitForSeconds w) c.until = Time.now + w.seconds;
                if (y is WaitForEndOfFrame && (!EngineHost.inFrame || EngineHost.atEndOfFrame)) c.frame++;
                return;
            }
        }

        static void Complete(Coroutine c)
        {
            c.completed = true;
            Stop(c);
            if (c.waiters == null) return;
            foreach (var w in c.waiters)
                if (!w.done && w.child == c) { w.child = null; Advance(w); }
        }

        internal static void Stop(Coroutine c)
        {
            c.done = true;
            EngineHost.coroutines.Remove(c);
            c.owner.routines.Remove(c);
        }

        // One pass of the frame: the normal pass after Update, the end-of-frame pass after LateUpdate.
        internal static void Tick(bool endOfFrame)
        {
            foreach (var c in EngineHost.coroutines.ToArray())
            {
                if (c.done || c.child != null || (c.wait is WaitForEndOfFrame) != endOfFrame) continue;
                if (endOfFrame ? c.frame > Time.frameCount : c.frame >= Time.frameCount) continue;
                if (c.wait is WaitForSeconds && Time.now + 1e-5 < c.until) continue;
                c.wait = null;
                Advance(c);
            }
        }
    }
}
