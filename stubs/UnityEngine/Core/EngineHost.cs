// Stand-in for the Unity player loop, driven by the host: one Step is one frame of FixedDeltaTime.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static float FixedDeltaTime = 1f / 30f;
        // Called by SceneManager.LoadScene(i) to build scene i again, after the old scene is destroyed.
        public static Action<int> SceneBuilder;
        // Folder of the PlayerPrefs file; null keeps prefs in memory only.
        public static string PrefsFolder;
        // Every Debug.LogError and Debug.LogException since the last Reset (the frame goes on after them).
        public static readonly List<string> Errors = new List<string>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<(Object obj, double due)> destroys = new List<(Object, double)>();
        internal static bool inFrame, atEndOfFrame, loading;
        static int pendingScene = -1;

        // Start (before a component's first Update), triggers, Update, Invokes, coroutines, LateUpdate,
        // end-of-frame coroutines, delayed destroys, then a scene load asked for during the frame.
        public static void Step()
        {
            Time.Advance(FixedDeltaTime);
            inFrame = true;
            try
            {
                components.RemoveAll(c => c.destroyed);
                RunStarts();
                Physics.TriggerPass();
                Broadcast("Update");
                RunInvokes();
                Scheduler.Tick(false);
                Broadcast("LateUpdate");
                atEndOfFrame = true;
                Scheduler.Tick(true);
                RunDestroys();
                if (pendingScene >= 0) { int i = pendingScene; pendingScene = -1; LoadScene(i); }
            }
            finally
            {
                inFrame = atEndOfFrame = false;
            }
        }

        // Steps as many frames as make up the given unscaled time.
        public static void Run(float seconds)
        {
            for (int n = (int)Math.Ceiling(seconds / FixedDeltaTime - 1e-4); n > 0; n--) Step();
        }

        // Builds objects as a scene load does: Awake/OnEnable wait until the build is over (so the fields
        // set while building are there), then run for every active object; Start comes with the next Step.
        public static void Load(Action build)
        {
            bool outer = loading;
            loading = true;
            try { build(); }
            finally { loading = outer; }
            if (outer) return;
            foreach (var g in objects.ToArray())
                if (!g.destroyed && g.transform.parent is null && g.activeInHierarchy) Lifecycle.ActiveChanged(g, false);
        }

        // Drops every object without messages, and all engine state (for tests).
        public static void Reset()
        {
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            objects.Clear(); components.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear();
            pendingScene = -1;
            inFrame = atEndOfFrame = loading = false;
            Errors.Clear();
            Time.Reset();
            Input.Reset();
            Physics.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
            I2.Loc.LocalizationManager.Reset();
            GooglePlayGames.PlayGamesPlatform.Reset();
        }

        static void RunStarts()
        {
            for (bool any = true; any;)
            {
                any = false;
                foreach (var c in components.ToArray())
                    if (c.live && !c.started && !c.destroyed) { c.started = any = true; Lifecycle.Send(c, "Start"); }
            }
        }

        static void Broadcast(string message)
        {
            foreach (var c in components.ToArray())
                if (c.live && c.started && !c.destroyed) Lifecycle.Send(c, message);
        }

        static void RunInvokes()
        {
            foreach (var inv in invokes.ToArray())
            {
                if (!invokes.Contains(inv) || Time.now + 1e-5 < inv.due) continue;
                if (inv.target.destroyed) { invokes.Remove(inv); continue; }
                if (inv.repeat > 0) inv.due += inv.repeat; else invokes.Remove(inv);
                Lifecycle.Send(inv.target, inv.method);
            }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (Object.Alive(obj) && !obj.dying) destroys.Add((obj, Time.now + Math.Max(0f, delay)));
        }

        static void RunDestroys()
        {
            var now = destroys.FindAll(d => d.due <= Time.now + 1e-5);
            destroys.RemoveAll(d => d.due <= Time.now + 1e-5);
            foreach (var d in now) DestroyNow(d.obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.Alive(obj) && !obj.dying) Lifecycle.Destroy(obj);
        }

        // Unity loads the scene at the end of the frame; outside a frame (the host starting up) at once.
        internal static void RequestScene(int index)
        {
            if (inFrame) pendingScene = index;
            else LoadScene(index);
        }

        static void LoadScene(int index)
        {
            foreach (var g in objects.ToArray())
                if (!g.destroyed && !g.dying && g.transform.parent is null && !g.dontDestroy) Lifecycle.Destroy(g);
            if (SceneBuilder == null) Debug.LogError($"No scene builder: scene {index} cannot be loaded.");
            else Load(() => SceneBuilder(index));
        }
    }
}
