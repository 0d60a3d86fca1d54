// Stand-in for Unity's legacy Animation component, its clips and states, and the Animator (state only: no skinning,
// and of curves only a transform's local position).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    // A clip: whoever builds it gives its length, wrap mode, events and local position curves.
    public class AnimationClip : Object
    {
        readonly List<(string path, string property, AnimationCurve curve)> curves = new List<(string, string, AnimationCurve)>();
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
        internal bool loops => wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever;
        readonly List<AnimationEvent> events = new List<AnimationEvent>();
        public void AddEvent(AnimationEvent evt) => events.Add(evt);

        // Only "localPosition.x|y|z" of a Transform ("" is the animated object, else a path below it).
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            curves.RemoveAll(c => c.path == relativePath && c.property == propertyName);
            if (curve != null) curves.Add((relativePath, propertyName, curve));
        }

        // Poses the animated transforms as the clip has them at that time.
        internal void Sample(Transform root, float time)
        {
            foreach (var (path, property, curve) in curves)
            {
                var t = path == "" ? root : root.Find(path);
                if (t == null) continue;
                var p = t.localPosition;
                float v = curve.Evaluate(time);
                if (property == "localPosition.x") p.x = v;
                else if (property == "localPosition.y") p.y = v;
                else if (property == "localPosition.z") p.z = v;
                t.localPosition = p;
            }
        }

        // The functions of the events whose time a state's clock passed, going from one time to a later one.
        internal void Passed(float from, float to, List<string> due)
        {
            foreach (var e in events)
                for (float at = e.time + (loops && length > 0f ? MathF.Floor(from / length) * length : 0f); at <= to; at += length)
                {
                    if (at > from) due.Add(e.functionName);
                    if (!loops || length <= 0f) break;
                }
        }
    }

    // A call of a function of the animated object's scripts at a time of a clip.
    public sealed class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
    }

    // Time runs lazily from Time.time while the state plays; a clip that does not loop stops and
    // rewinds once it passes its end (or its start, at a negative speed).
    public class AnimationState
    {
        float t, at, spd = 1f;
        bool on;
        readonly List<string> due = new List<string>();
        internal AnimationState(string name, AnimationClip clip) { this.name = name; this.clip = clip; }
        public string name { get; }
        public AnimationClip clip { get; }
        public float length => clip.length;
        public float speed { get => spd; set { Advance(); spd = value; } }
        public float time { get { Advance(); return t; } set { Advance(); t = value; } }
        public float normalizedTime { get => length > 0f ? time / length : 0f; set => time = value * length; }
        internal bool playing { get { Advance(); return on; } }
        internal void Play() { Advance(); on = true; }
        internal void Stop() { Advance(); on = false; t = 0f; }

        void Advance()
        {
            float now = Time.time;
            if (on)
            {
                float from = t;
                t += Math.Max(0f, now - at) * spd;
                if (spd > 0f) clip.Passed(from, t, due);
                if (!clip.loops && (spd > 0f ? t >= length : spd < 0f && t <= 0f)) { on = false; t = 0f; }
            }
            at = now;
        }

        // Sends the events passed since the last frame to the MonoBehaviours of the animated object, as Unity does.
        internal void Fire(GameObject owner)
        {
            Advance();
            if (due.Count == 0) return;
            var names = due.ToArray();
            due.Clear();
            foreach (var f in names)
                foreach (var mb in owner.GetComponents<MonoBehaviour>()) Lifecycle.Send(mb, f);
        }
    }

    public class Animation : Behaviour
    {
        [SerializeField] AnimationClip m_Clip;
        [SerializeField] List<AnimationClip> clips = new List<AnimationClip>();
        [SerializeField] List<string> clipNames = new List<string>();
        // Runtime states, built per instance from the clips (Instantiate does not copy them).
        [NonSerialized] Dictionary<string, AnimationState> states;

        // The default clip, played by Play() and, with playAutomatically, whenever the component is enabled.
        public AnimationClip clip { get => m_Clip; set => m_Clip = value; }
        public bool playAutomatically { get; set; } = true;

        void OnEnable() { if (playAutomatically) Play(); }
        void Update()
        {
            foreach (var s in new List<AnimationState>(States().Values))
            {
                s.Fire(gameObject);
                if (s.playing) s.clip.Sample(transform, s.time);
            }
        }
        void OnDisable() => Stop();

        Dictionary<string, AnimationState> States()
        {
            if (states == null)
            {
                states = new Dictionary<string, AnimationState>();
                for (int i = 0; i < clips.Count; i++) states[clipNames[i]] = new AnimationState(clipNames[i], clips[i]);
            }
            if (m_Clip != null && !states.ContainsKey(m_Clip.name)) states[m_Clip.name] = new AnimationState(m_Clip.name, m_Clip);
            return states;
        }

        public AnimationState this[string name] => name != null && States().TryGetValue(name, out var s) ? s : null;

        public void AddClip(AnimationClip clip, string newName)
        {
            var s = States();
            int i = clipNames.IndexOf(newName);
            if (i >= 0) clips[i] = clip;
            else { clips.Add(clip); clipNames.Add(newName); }
            s[newName] = new AnimationState(newName, clip);
        }

        public void RemoveClip(string clipName)
        {
            var s = States();
            int i = clipNames.IndexOf(clipName);
            if (i >= 0) { clips.RemoveAt(i); clipNames.RemoveAt(i); }
            s.Remove(clipName);
        }

        public bool Play() => m_Clip != null && Play(m_Clip.name);

        // Every state sits on layer 0, so both modes stop the others; a state already playing
        // goes on from where it is, one that was stopped starts from the time it was given.
        public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
        {
            var s = this[animation];
            if (s == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (var o in States().Values) if (o != s) o.Stop();
            s.Play();
            s.clip.Sample(transform, s.time);
            return true;
        }

        public void Stop() { foreach (var s in States().Values) s.Stop(); }
        public void Stop(string name) => this[name]?.Stop();
        public bool IsPlaying(string name) => this[name]?.playing ?? false;

        public bool isPlaying
        {
            get { foreach (var s in States().Values) if (s.playing) return true; return false; }
        }
    }

    // Holds the state it was told to play (no controller graph).
    public class Animator : Behaviour
    {
        string state;
        public void Play(string stateName) => state = stateName;
    }
}
