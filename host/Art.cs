using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// Helpers that build what the Unity editor would hold: objects, blank art placeholders, UI pieces, and
// buttons wired to their handlers (kept by "Class.Method" so that the start can press them).
public static class Art
{
    static readonly List<GameObject> made = new List<GameObject>();
    static readonly List<(string handler, string arg, Button button)> buttons = new List<(string, string, Button)>();
    static GameObject prefabRoot;

    // A new object, under parent if given; scene objects are kept for Find.
    public static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent, false);
        if (!active) g.SetActive(false);
        made.Add(g);
        return g;
    }

    // A new object holding component T.
    public static T Obj<T>(string name, Transform parent = null, bool active = true) where T : Component
        => Obj(name, parent, active).AddComponent<T>();

    // An object kept out of the scenes as a prefab: under an inactive root that scene loads keep,
    // so nothing on it runs and Instantiate gives an active copy.
    public static GameObject Prefab(string name)
    {
        if (prefabRoot == null)
        {
            prefabRoot = new GameObject("[prefabs]");
            prefabRoot.SetActive(false);
            UnityEngine.Object.DontDestroyOnLoad(prefabRoot);
        }
        var g = new GameObject(name);
        g.transform.SetParent(prefabRoot.transform, false);
        return g;
    }

    // The first component T on an object built so far (active or not).
    public static T Find<T>() where T : Component
    {
        made.RemoveAll(o => o == null);
        return made.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    public static IEnumerable<string> Open<T>() where T : Component
    {
        made.RemoveAll(o => o == null);
        return made.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).Where(c => c != null && IsOpen(c))
            .Select(c => c.GetType().Name).Distinct();
    }

    // A window or banner counts as open when its "window" child (or itself, without one) is active.
    static bool IsOpen(Component c)
    {
        var field = c.GetType().GetField("window", BindingFlags.Public | BindingFlags.Instance);
        return field?.GetValue(c) is GameObject w ? w != null && w.activeInHierarchy : c.gameObject.activeInHierarchy;
    }

    public static Sprite Sprite(string name)
    {
        var s = UnityEngine.Sprite.Create(new Texture2D(4, 4, TextureFormat.ARGB32, false), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }

    public static Material Material(string name) => new Material(Shader.Find("Standard")) { name = name };

    public static AudioClip Sound(string name, float length = 0.5f) => AudioClip.Create(name, (int)(44100 * length), 1, 44100, false);

    public static AnimationClip Clip(string name, float length, bool loop = false)
        => new AnimationClip { name = name, length = length, wrapMode = loop ? WrapMode.Loop : WrapMode.Once };

    // An Animation holding clips of the given names and lengths; the first is its default clip.
    public static Animation Animation(GameObject g, params (string name, float length)[] clips)
    {
        var a = g.GetComponent<Animation>() ?? g.AddComponent<Animation>();
        foreach (var (name, length) in clips)
        {
            var clip = Clip(name, length);
            a.AddClip(clip, name);
            if (a.clip == null) a.clip = clip;
        }
        return a;
    }

    // UI pieces carry the CanvasRenderer that Unity requires beside a Graphic.
    public static T UI<T>(string name, Transform parent, bool active = true) where T : Component
    {
        var g = Obj(name, parent, active);
        g.AddComponent<RectTransform>();
        if (typeof(Graphic).IsAssignableFrom(typeof(T)) || typeof(Selectable).IsAssignableFrom(typeof(T))) g.AddComponent<CanvasRenderer>();
        if (typeof(Selectable).IsAssignableFrom(typeof(T))) g.AddComponent<Image>();
        return g.AddComponent<T>();
    }

    public static Text Text(string name, Transform parent) => UI<Text>(name, parent);
    public static Image Image(string name, Transform parent) => UI<Image>(name, parent);

    // A button whose onClick calls target.method (with the Inspector's argument, if any).
    public static Button Button(string name, Transform parent, Component target, string method, object arg = null)
    {
        var b = UI<Button>(name, parent);
        Wire(b, target, method, arg);
        return b;
    }

    public static void Wire(Button b, Component target, string method, object arg = null)
    {
        // The Inspector offers handlers of no or one argument, so an overload (ChangeWindow(int) beside
        // ChangeWindow(int, bool, bool)) is chosen by that count.
        var m = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1))
            ?? throw new ArgumentException(target.GetType().Name + " has no handler " + method);
        b.onClick.AddListener(() => m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }));
        buttons.Add((target.GetType().Name + "." + method, arg?.ToString(), b));
    }

    // The live button wired to a handler ("Class.Method"), with that argument if given; else the first active
    // button (of a copy of a prefab, such as a ranking line) whose own listener is that handler.
    public static Button ButtonFor(string handler, string arg)
    {
        buttons.RemoveAll(b => b.button == null);
        var all = buttons.Where(b => b.handler == handler && (arg == null || b.arg == arg)).Select(b => b.button).ToList();
        return all.FirstOrDefault(b => b.gameObject.activeInHierarchy) ?? all.FirstOrDefault() ?? (arg != null ? null : UnityEngine.Object.FindObjectsOfType<Button>()
            .FirstOrDefault(b => b.onClick.Listeners.Any(l => l.Target != null && l.Target.GetType().Name + "." + l.Method.Name == handler)));
    }
}
