// Stand-in for UnityEngine's Renderer and SpriteRenderer (plain state; nothing is drawn; not Unity's code).
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}
