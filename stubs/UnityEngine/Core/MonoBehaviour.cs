// Stand-in for Unity's MonoBehaviour: coroutines and Invoke by name, private and inherited methods included.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Coroutines are handed to Scheduler, and the stop calls look them up in routines. Invoke and
    /// InvokeRepeating add Invocation entries to EngineHost.invokes, which EngineHost.Step runs
    /// after Update and which Lifecycle's destroy clears through CancelInvoke. A method started or
    /// invoked by name is looked up with Lifecycle.Find, so private and inherited methods count.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal readonly List<Coroutine> routines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            return CanStart() ? Scheduler.Start(this, routine, null) : null;
        }

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        // As in Unity, a null value means "no argument", and a method taking another number of
        // arguments is refused with an error: nothing starts.
        public Coroutine StartCoroutine(string methodName, object value)
        {
            if (!CanStart()) return null;
            int argc = value == null ? 0 : 1;
            var m = Lifecycle.Find(GetType(), methodName, argc) ?? Lifecycle.Find(GetType(), methodName, -1);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError($"Coroutine '{methodName}' couldn't be started!");
                return null;
            }
            var ps = m.GetParameters();
            if (ps.Length != argc)
            {
                Debug.LogError($"Failed to call function {methodName} of class {GetType().Name}\nCalling function {methodName} with " +
                               $"{(argc == 0 ? "no parameters" : "1 parameter")} but the function requires {ps.Length}.");
                return null;
            }
            if (argc == 1 && value is IConvertible && ps[0].ParameterType.IsPrimitive && value.GetType() != ps[0].ParameterType)
                value = Convert.ChangeType(value, ps[0].ParameterType);
            IEnumerator e;
            try { e = (IEnumerator)m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, argc == 0 ? null : new[] { value }, null); }
            catch (Exception ex) { Debug.LogException(ex); return null; }
            return Scheduler.Start(this, e, methodName);
        }

        bool CanStart()
        {
            if (!destroyed && !dying && gameObject.activeInHierarchy) return true;
            Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
            return false;
        }

        // Stops the oldest coroutine started with this name (Unity: "the first coroutine named methodName").
        public void StopCoroutine(string methodName)
        {
            var c = routines.FirstOrDefault(r => r.method == methodName);
            if (c != null) Scheduler.Stop(c);
        }
        public void StopCoroutine(IEnumerator routine)
        {
            var c = routines.FirstOrDefault(r => r.routine == routine);
            if (c != null) Scheduler.Stop(c);
        }
        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this) Scheduler.Stop(routine);
        }
        public void StopAllCoroutines() { foreach (var c in routines.ToArray()) Scheduler.Stop(c); }

        // Invokes use scaled time and keep running while the object is inactive; they end with it.
        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0f);
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            if (Lifecycle.Find(GetType(), methodName, 0) == null)
            {
                Debug.LogError($"Trying to Invoke method: {GetType().Name}.{methodName} couldn't be called.");
                return;
            }
            EngineHost.invokes.Add(new Invocation { target = this, method = methodName, due = Time.now + Math.Max(0f, time), repeat = repeatRate });
        }
        public void CancelInvoke() => EngineHost.invokes.RemoveAll(i => ReferenceEquals(i.target, this));
        public void CancelInvoke(string methodName) => EngineHost.invokes.RemoveAll(i => ReferenceEquals(i.target, this) && i.method == methodName);
        public bool IsInvoking() => EngineHost.invokes.Any(i => ReferenceEquals(i.target, this));
        public bool IsInvoking(string methodName) => EngineHost.invokes.Any(i => ReferenceEquals(i.target, this) && i.method == methodName);
    }

    internal sealed class Invocation
    {
        internal MonoBehaviour target;
        internal string method;
        internal double due;
        internal float repeat;
    }
}
