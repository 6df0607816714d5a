// Stand-in for the Unity engine's renderers: Renderer, MeshRenderer, SkinnedMeshRenderer, SpriteRenderer (UnityEngine).
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;

        public Material material
        {
            get => _materials.Length > 0 ? _materials[0] : null;
            set
            {
                if (_materials.Length == 0)
                {
                    _materials = new Material[1];
                }
                _materials[0] = value;
            }
        }

        public Material sharedMaterial
        {
            get => material;
            set => material = value;
        }

        public Material[] materials
        {
            get => (Material[])_materials.Clone();
            set => _materials = value == null ? new Material[0] : (Material[])value.Clone();
        }

        public Material[] sharedMaterials
        {
            get => materials;
            set => materials = value;
        }

        internal Material[] _materials = new Material[0];

        public bool isVisible => enabled && _gameObject.activeInHierarchy;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;
    }
}
