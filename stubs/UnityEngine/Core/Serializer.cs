// Stand-in for Unity's serializer as it shows at run time: Instantiate copies field by field, and null serialized fields get defaults.
#pragma warning disable SYSLIB0050 // the [Serializable]/[NonSerialized] flags are read as Unity reads them
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serializer
    {
        /// <summary>
        /// Copying and defaulting stop nesting at seven levels here; Unity's serializer stops at
        /// ten.
        /// </summary>
        const int MaxDepth = 7;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        // Every instance field of the type and its bases, except [NonSerialized] ones (the engine's own state).
        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var found)) return found;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.Attributes & FieldAttributes.NotSerialized) == 0) list.Add(f);
            return fieldCache[type] = list.ToArray();
        }

        // A plain class or struct of the game marked [Serializable] (or an AnimationCurve): Unity stores it by value.
        static bool ByValue(Type t) =>
            t == typeof(AnimationCurve) ||
            ((t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsPrimitive && !t.IsEnum && !typeof(Object).IsAssignableFrom(t) &&
             !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System") && !(t.IsValueType && t.Namespace == "UnityEngine"));

        static bool Plain(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || (t.IsValueType && t.Namespace == "UnityEngine");
        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static object New(Type t) =>
            t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) == null
                ? RuntimeHelpers.GetUninitializedObject(t) : Activator.CreateInstance(t, true);

        internal static T Instantiate<T>(T original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot) where T : Object
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo is null)
            {
                var copy = original.CloneShallow();
                map[original] = copy;
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }

            var clone = CloneTree(srcGo, map);
            clone.name = srcGo.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component c)
                {
                    CopyFields(c, pair.Value, map, 0);
                    if (c is not Transform) ApplyDefaults(pair.Value);
                }

            Transform t = clone.transform, st = srcGo.transform;
            Vector3 p = pos ?? st.position;
            Quaternion r = rot ?? st.rotation;
            t.Link(parent);
            if (pos.HasValue || worldStays) { t.position = p; t.rotation = r; }
            if (clone.activeInHierarchy) Lifecycle.ActiveChanged(clone, false);
            return (T)map[original];
        }

        // The objects and components of the tree, without life cycle yet.
        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform) { tag = src.tag, layer = src.layer, m_Active = src.m_Active };
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.components)
                if (c is not Transform && !c.destroyed) map[c] = go.AddRaw(c.GetType());
            foreach (var child in src.transform.children) CloneTree(child.gameObject, map).transform.Link(go.transform);
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            // Private fields without [SerializeField] and readonly fields are copied into the
            // clone too, unlike Unity, whose Instantiate copies only serialized fields and leaves
            // the rest at their initial values.
            foreach (var f in Fields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), map, depth));
        }

        // References into the copied tree point at the copies; [Serializable] values, lists and arrays are
        // copied deeply; delegates aimed at a copied object are re-aimed; other references are kept.
        static object Copy(object v, Dictionary<object, object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string: return v;
                case Delegate d: return Rebind(d, map);
            }
            var t = v.GetType();
            if (Plain(t) || depth >= MaxDepth) return v;
            if (v is Array a)
            {
                if (Plain(t.GetElementType())) return a.Clone();
                var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                return r;
            }
            if (IsList(t))
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) l.Add(Copy(e, map, depth + 1));
                return l;
            }
            // A reference of another type, such as a Dictionary or a class not marked
            // [Serializable], ends up shared by original and clone here, while Unity does not
            // serialize it, so in Unity the clone keeps the field's initial value.
            if (!ByValue(t)) return v;
            // The copy takes the value's runtime type, unlike Unity, which without
            // [SerializeReference] stores a field by its declared type, so a derived instance
            // comes back as the base type.
            var c = New(t);
            CopyFields(v, c, map, depth + 1);
            return c;
        }

        static Delegate Rebind(Delegate d, Dictionary<object, object> map)
        {
            Delegate r = null;
            foreach (var x in d.GetInvocationList())
                r = Delegate.Combine(r, x.Target != null && map.TryGetValue(x.Target, out var target)
                    ? Delegate.CreateDelegate(x.GetType(), target, x.Method) : x);
            return r;
        }

        // Unity never leaves a serialized field (public or [SerializeField]) of these types null.
        internal static void ApplyDefaults(object o, int depth = 0)
        {
            foreach (var f in Fields(o.GetType()))
            {
                if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                var t = f.FieldType;
                var v = f.GetValue(o);
                if (v == null)
                {
                    if (t == typeof(string)) v = "";
                    else if (t.IsArray && t.GetArrayRank() == 1) v = Array.CreateInstance(t.GetElementType(), 0);
                    else if (IsList(t)) v = Activator.CreateInstance(t);
                    else if (t == typeof(AnimationCurve)) v = new AnimationCurve();
                    else if (depth < MaxDepth && t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters && ByValue(t)) v = New(t);
                    else continue;
                    f.SetValue(o, v);
                }
                if (depth < MaxDepth && v is not Object && ByValue(v.GetType()))
                {
                    ApplyDefaults(v, depth + 1);
                    if (t.IsValueType) f.SetValue(o, v);
                }
            }
        }
    }
}
