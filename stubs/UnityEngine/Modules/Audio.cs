// Stand-in for UnityEngine's AudioSource, AudioClip and AudioListener (Unity is not here): nothing is heard; values are held and every clip played is recorded in AudioSource.Played.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        AudioClip() { }
        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    public class AudioSource : Behaviour
    {
        public static readonly List<string> Played = new();

        bool playing, paused;
        float startedAt, pausedAt;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;

        static float Now => Time.realtimeSinceStartup;
        float Elapsed => ((paused ? pausedAt : Now) - startedAt) * System.Math.Abs(pitch);
        float Length => clip != null ? clip.length : 0f;

        public bool isPlaying => playing && !paused && (loop || Elapsed < Length);
        public float time
        {
            get => !playing ? 0f : loop && Length > 0 ? System.Math.Max(0f, Elapsed) % Length : System.Math.Clamp(Elapsed, 0f, Length);
            set { startedAt = (paused ? pausedAt : Now) - value / System.Math.Max(1e-6f, System.Math.Abs(pitch)); }
        }

        void OnEnable() { if (playOnAwake && clip != null && !playing) Play(); }

        public void Play() => PlayDelayed(0f);
        public void PlayDelayed(float delay)
        {
            if (clip == null) return;
            playing = true; paused = false;
            startedAt = Now + delay;
            Played.Add(clip.name);
        }
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale) { if (clip != null) Played.Add(clip.name); }
        public void Stop() { playing = paused = false; }
        public void Pause() { if (playing && !paused) { paused = true; pausedAt = Now; } }
        public void UnPause() { if (paused) { startedAt += Now - pausedAt; paused = false; } }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
