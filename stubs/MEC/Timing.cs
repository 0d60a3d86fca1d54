// Stand-in for More Effective Coroutines (MEC): Timing runs IEnumerator<float> coroutines, the first step at once, then once a frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MEC
{
    public struct CoroutineHandle
    {
        internal readonly int id; // 0: no coroutine
        internal CoroutineHandle(int id) { this.id = id; }
    }

    public class Timing : MonoBehaviour
    {
        sealed class Routine { public int id, waitFor, frame; public IEnumerator<float> e; public float resumeAt; public bool dead; }

        static Timing instance;
        static readonly List<Routine> routines = new List<Routine>();
        static Routine current; // the coroutine being stepped (WaitUntilDone pauses it)
        static int lastId;

        // Yield values: a time (Time.time) to wait for; anything not ahead of now, such as this, means the next frame.
        public static float WaitForOneFrame => float.NegativeInfinity;
        public static float WaitForSeconds(float waitTime) => Time.time + waitTime;

        // Pauses the running coroutine until the other one has ended.
        public static float WaitUntilDone(CoroutineHandle otherCoroutine)
        {
            if (current == null || Find(otherCoroutine.id) == null) return 0f;
            current.waitFor = otherCoroutine.id;
            return float.NaN;
        }

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine)
        {
            if (instance == null)
            {
                // A plain object of the scene, as MEC's own: a scene load ends it and its coroutines.
                routines.Clear();
                var go = new GameObject("Timing Controller");
                instance = go.AddComponent<Timing>();
            }
            var r = new Routine { id = ++lastId, e = coroutine };
            routines.Add(r);
            Advance(r);
            return new CoroutineHandle(r.id);
        }

        public static int KillCoroutines(CoroutineHandle handle)
        {
            var r = Find(handle.id);
            if (r == null) return 0;
            r.dead = true;
            return 1;
        }

        static Routine Find(int id) => id == 0 ? null : routines.Find(x => x.id == id && !x.dead);

        static void Advance(Routine r)
        {
            var outer = current;
            current = r;
            r.waitFor = 0;
            r.frame = Time.frameCount;
            bool more;
            try { more = r.e.MoveNext(); }
            catch (Exception ex) { Debug.LogException(ex); more = false; }
            current = outer;
            if (more) r.resumeAt = r.e.Current; else r.dead = true;
        }

        void Update()
        {
            float now = Time.time;
            foreach (var r in routines.ToArray())
            {
                if (r.dead || r.frame == Time.frameCount) continue;
                if (r.waitFor != 0 ? Find(r.waitFor) != null : r.resumeAt > now) continue;
                Advance(r);
            }
            routines.RemoveAll(r => r.dead);
        }
    }
}
