// Stand-in for Unity's UnityEngine.Object: identity, destroyed-means-null comparison, Destroy, Instantiate, Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Each object gets a rising id, which is also its hash. Lifecycle sets destroyed after any
    /// OnDestroy has run; from then on ==, Equals and the bool conversion treat the object as null,
    /// while ReferenceEquals still does not. Destroy defers to EngineHost's end-of-frame queue, and
    /// Instantiate hands the copying to Serializer.
    /// </summary>
    public class Object
    {
        static int lastId;
        [NonSerialized] internal int id = ++lastId;
        [NonSerialized] internal bool destroyed, dying;   // dying: its OnDisable/OnDestroy are running
        [NonSerialized] string m_Name = "";

        public virtual string name { get => m_Name; set => m_Name = value; }

        internal static bool Alive(Object o) => o is not null && !o.destroyed;

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object x, Object y)
        {
            bool a = Alive(x), b = Alive(y);
            return a && b ? ReferenceEquals(x, y) : a == b;
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object o) => Alive(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive(this);
        public override int GetHashCode() => id;
        public override string ToString() => $"{name} ({GetType().FullName})";

        internal Object CloneShallow()
        {
            var c = (Object)MemberwiseClone();
            c.id = ++lastId;
            c.destroyed = false;
            return c;
        }

        public static void Destroy(Object obj, float t = 0f) => EngineHost.QueueDestroy(obj, t);
        public static void DestroyImmediate(Object obj) => EngineHost.DestroyNow(obj);

        // Only a root object (or a component on one) survives scene loads, as in Unity.
        public static void DontDestroyOnLoad(Object target)
        {
            var g = target as GameObject ?? (target as Component)?.gameObject;
            if (g is null) return;
            if (g.transform.parent is not null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            g.dontDestroy = true;
        }

        public static T Instantiate<T>(T original) where T : Object => Serializer.Instantiate(original, null, true, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Serializer.Instantiate(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            Serializer.Instantiate(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Serializer.Instantiate(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            Serializer.Instantiate(original, parent, true, position, rotation);

        // Objects on active GameObjects only, as Unity's Find functions.
        public static T[] FindObjectsOfType<T>() where T : Object =>
            EngineHost.objects.Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.Where(c => !c.destroyed).Cast<Object>().Prepend(g)).OfType<T>().ToArray();
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
    }
}
