// Stand-in for Unity's message dispatch: Awake/OnEnable/Start/Update/... found by reflection (private and inherited too).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        // The most derived instance method with this name and argument count (-1: any count).
        internal static MethodInfo Find(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (cache.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && (argc < 0 || m.GetParameters().Length == argc)) { found = m; break; }
            return cache[key] = found;
        }

        // Calls the message if the object has it; an exception is logged and the frame goes on, as in Unity.
        internal static void Send(object target, string name, params object[] args)
        {
            var m = Find(target.GetType(), name, args.Length);
            if (m == null) return;
            try { m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args.Length == 0 ? null : args, null); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // Awake once, then OnEnable if the component is enabled, for a component on an active object.
        internal static void Wake(Component c)
        {
            if (c.destroyed || c.dying || c is Transform || EngineHost.loading || !c.gameObject.activeInHierarchy) return;
            if (!c.awoken) { c.awoken = true; Send(c, "Awake"); }
            Refresh(c);
        }

        // Brings OnEnable/OnDisable in line with the enabled and active state.
        internal static void Refresh(Component c)
        {
            if (c is Transform) return;
            bool want = !c.destroyed && !c.dying && c.awoken && c.gameObject.activeInHierarchy && (c is not Behaviour b || b.enabled);
            if (want == c.live) return;
            c.live = want;
            Send(c, want ? "OnEnable" : "OnDisable");
        }

        internal static void ActiveChanged(GameObject g, bool was)
        {
            bool now = g.activeInHierarchy;
            if (now && !was) Activate(g);
            else if (was && !now) Deactivate(g);
        }

        static void Activate(GameObject g)
        {
            foreach (var c in g.components.ToArray()) Wake(c);
            foreach (var t in g.transform.children.ToArray())
                if (t.gameObject.m_Active && g.activeInHierarchy) Activate(t.gameObject);
        }

        // As in Unity, coroutines end when their object becomes inactive.
        static void Deactivate(GameObject g)
        {
            foreach (var c in g.components.ToArray())
            {
                Refresh(c);
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            }
            foreach (var t in g.transform.children.ToArray())
                if (t.gameObject.m_Active) Deactivate(t.gameObject);
        }

        // OnDisable for the whole tree first, then OnDestroy for what had woken, then the objects are gone
        // (during these messages the objects still compare unequal to null, as in Unity).
        internal static void Destroy(Object o)
        {
            switch (o)
            {
                case GameObject g:
                    var tree = new List<GameObject>(g.Tree(true));
                    var all = new List<Object>(tree);
                    foreach (var x in tree) all.AddRange(x.components);
                    foreach (var x in all) x.dying = true;
                    foreach (var x in tree) foreach (var c in x.components.ToArray()) Retire(c);
                    foreach (var x in tree) foreach (var c in x.components.ToArray()) if (c.awoken) Send(c, "OnDestroy");
                    foreach (var x in all) x.destroyed = true;
                    g.transform.Link(null);
                    var gone = new HashSet<object>(tree, ReferenceEqualityComparer.Instance);
                    EngineHost.objects.RemoveAll(gone.Contains);
                    break;
                case Transform:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    c.dying = true;
                    Retire(c);
                    if (c.awoken) Send(c, "OnDestroy");
                    c.destroyed = true;
                    c.gameObject.components.RemoveAll(x => ReferenceEquals(x, c));
                    break;
                default:
                    o.destroyed = true;
                    break;
            }
        }

        static void Retire(Component c)
        {
            if (c.live) { c.live = false; Send(c, "OnDisable"); }
            if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); mb.CancelInvoke(); }
        }
    }
}
