// Stand-in for UnityEngine's Animator (plain state: which state plays, where, how fast; no controller asset; not Unity's code).
using System;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [NonSerialized] int state;
        [NonSerialized] float time0, at;
        [SerializeField] float m_Speed = 1;

        public static int StringToHash(string name) { unchecked { int h = (int)2166136261; foreach (char c in name ?? "") h = (h ^ c) * 16777619; return h; } }

        // Time runs with Time.time at speed, a state counted as 1 s long (there are no clips to measure).
        float NormalizedTime => state == 0 ? 0 : time0 + (Time.time - at) * m_Speed;
        public float speed { get => m_Speed; set { time0 = NormalizedTime; at = Time.time; m_Speed = value; } }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            time0 = !float.IsNegativeInfinity(normalizedTime) ? normalizedTime : stateNameHash == state ? NormalizedTime : 0;
            at = Time.time;
            state = stateNameHash;
        }

        // Unity resets an Animator when its object is disabled.
        void OnDisable() { state = 0; time0 = 0; }
    }
}
