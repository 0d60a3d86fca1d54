// Stand-in for Unity's ParticleSystem, its modules and renderer (state only: particles are not simulated or drawn).
using System;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    public class ParticleSystemRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        float duration = 5f;
        bool loop = true, emitting = true, playing;
        float started;
        MinMaxGradient startColor = new MinMaxGradient(Color.white);
        Vector3 shapeScale = Vector3.one;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public ShapeModule shape => new ShapeModule(this);

        // Plays until stopped, or for one duration when it does not loop.
        public bool isPlaying => playing && (loop || Time.time - started < duration);

        ParticleSystem[] Family(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };

        public void Play(bool withChildren = true)
        {
            foreach (var p in Family(withChildren))
                if (!p.isPlaying) { p.playing = true; p.started = Time.time; }
        }

        /// <summary>
        /// stopBehavior is ignored. Unity lets live particles finish with StopEmitting and removes
        /// them at once with StopEmittingAndClear, but here there are no particles, so both only
        /// stop play.
        /// </summary>
        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (var p in Family(withChildren)) p.playing = false;
        }

        // No particles are kept, so there are none to clear.
        public void Clear(bool withChildren = true) { }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            /// <summary>
            /// Here duration can be set at any time, but Unity refuses a new duration while the
            /// system is playing and logs an error, so set it while stopped.
            /// </summary>
            public float duration { get => ps.duration; set => ps.duration = value; }
            public bool loop { get => ps.loop; set => ps.loop = value; }
            public MinMaxGradient startColor { get => ps.startColor; set => ps.startColor = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.emitting; set => ps.emitting = value; }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
            public Vector3 scale { get => ps.shapeScale; set => ps.shapeScale = value; }
        }

        public struct MinMaxGradient
        {
            public Color colorMin, colorMax;
            public Gradient gradient;
            public MinMaxGradient(Color color) { colorMin = colorMax = color; gradient = null; }
            public MinMaxGradient(Color min, Color max) { colorMin = min; colorMax = max; gradient = null; }
            public MinMaxGradient(Gradient gradient) { colorMin = colorMax = default; this.gradient = gradient; }
        }
    }
}
