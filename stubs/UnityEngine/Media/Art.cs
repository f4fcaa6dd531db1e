// Stand-in for UnityEngine's art assets Sprite, AudioClip and AnimationClip (blank placeholders of a name; plain headless engine; not Unity's code).
namespace UnityEngine
{
    public class Sprite : Object
    {
        [SerializeField] Rect m_Rect;
        // A placeholder has no pixels: its rect stays empty unless an asset gives one.
        public Rect rect => m_Rect;
    }

    public class AudioClip : Object
    {
        // Placeholder clips last 1 s unless told otherwise.
        public float length { get; set; } = 1f;
    }

    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
    }
}
