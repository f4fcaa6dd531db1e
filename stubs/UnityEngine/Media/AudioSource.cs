// Stand-in for UnityEngine's AudioSource (plain state: which clip plays, volume, loop; nothing is heard; not Unity's code).
using System;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        [SerializeField] float m_Volume = 1;
        [NonSerialized] bool playing;
        [NonSerialized] float started;

        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        // Playing lasts the clip's length (in unscaled time, as audio ignores timeScale) unless it loops.
        public bool isPlaying => playing && clip != null && (loop || Time.unscaledTime - started < clip.length);

        public void Play() { playing = true; started = Time.unscaledTime; }
        public void Stop() => playing = false;

        void OnEnable() { if (playOnAwake && clip != null) Play(); }
        void OnDisable() => Stop();
    }
}
