// Stand-in for the Unity engine's renderers: Renderer, MeshRenderer, SpriteRenderer, LineRenderer as property holders (UnityEngine).
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;

        public Material material { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;
    }

    public sealed class LineRenderer : Renderer
    {
    }
}
