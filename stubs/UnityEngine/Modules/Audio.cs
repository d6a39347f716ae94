// Stand-in for UnityEngine's AudioSource, AudioClip and AudioListener (Unity is not here): nothing is heard; values are held and every clip played is recorded in AudioSource.Played.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        AudioClip() { }
        public float length => 0f;
    }

    public class AudioSource : Behaviour
    {
        public static readonly List<string> Played = new();

        bool playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;

        void OnEnable() { if (playOnAwake && clip != null && !playing) Play(); }

        public void Play()
        {
            if (clip == null) return;
            playing = true;
            Played.Add(clip.name);
        }
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale) { if (clip != null) Played.Add(clip.name); }
        public void Stop() { playing = false; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
