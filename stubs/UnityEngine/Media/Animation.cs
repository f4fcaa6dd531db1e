// Stand-in for UnityEngine's legacy Animation and AnimationState (plain state: which clip plays and its time; nothing is posed; not Unity's code).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour
    {
        public AnimationClip clip;
        [NonSerialized] Dictionary<string, AnimationState> states;

        // The component knows its default clip only; a state is made for it on first use.
        public AnimationState this[string name]
        {
            get
            {
                if (clip == null || clip.name != name) return null;
                states ??= new Dictionary<string, AnimationState>();
                if (!states.TryGetValue(name, out var s)) states[name] = s = new AnimationState(clip);
                return s;
            }
        }

        public bool Play() => clip != null && Play(clip.name);
        // Plays the state (from where it stands: a finished state is back at 0) and stops the others.
        public bool Play(string animation)
        {
            var s = this[animation];
            if (s == null) return false;
            foreach (var o in states.Values) if (o != s) o.Stop();
            if (!s.enabled) s.enabled = true;
            return true;
        }

        public bool isPlaying { get { if (states != null) foreach (var s in states.Values) if (s.enabled) return true; return false; } }
        // Would pose the object at the states' current times; there is no pose here.
        public void Sample() { }
    }

    public class AnimationState
    {
        readonly AnimationClip clip;
        float time0, at;
        bool playing;
        internal AnimationState(AnimationClip clip) { this.clip = clip; }
        public float length => clip.length;
        // A playing state runs with Time.time; at the clip's end it stops and rewinds, as a non-looping clip does.
        public float time
        {
            get { if (playing && time0 + Time.time - at >= length) { playing = false; time0 = 0; } return playing ? time0 + Time.time - at : time0; }
            set { time0 = value; at = Time.time; }
        }
        public bool enabled
        {
            get { _ = time; return playing; }
            set { if (value == enabled) return; time0 = time; at = Time.time; playing = value; }
        }
        internal void Stop() { playing = false; time0 = 0; }
    }
}
