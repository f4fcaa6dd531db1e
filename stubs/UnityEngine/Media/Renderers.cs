// Stand-in for UnityEngine's Renderer and SpriteRenderer (plain state; nothing is drawn; not Unity's code).
namespace UnityEngine
{
    public class Renderer : Component { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}
