// Stand-in for Unity's AudioSource and AudioClip (state only: no sound is made).
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    // A played clip counts as playing for its length in unscaled time (audio ignores timeScale).
    public class AudioSource : Behaviour
    {
        bool main;
        float mainEnd, shotEnd = float.NegativeInfinity;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public float spatialBlend { get; set; }

        public bool isPlaying => main && (loop || Time.unscaledTime < mainEnd) || Time.unscaledTime < shotEnd;

        public void Play()
        {
            main = clip != null;
            mainEnd = Time.unscaledTime + (clip != null ? clip.length : 0f);
        }

        /// <summary>
        /// volumeScale is ignored because nothing is heard, while Unity multiplies the source
        /// volume by it for this one shot.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip != null) shotEnd = Math.Max(shotEnd, Time.unscaledTime + clip.length);
        }

        public void Stop() { main = false; shotEnd = float.NegativeInfinity; }
    }
}
