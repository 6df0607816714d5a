// Stand-in for the Unity engine's art assets: AudioClip, Sprite, Texture, Texture2D, Material, AnimationClip (UnityEngine).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        internal Texture2D()
        {
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; internal set; }

        public Rect rect { get; internal set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, name = texture?.name ?? "" };
        }
    }

    public class Material : Object
    {
        private readonly System.Collections.Generic.Dictionary<string, object> _properties = new System.Collections.Generic.Dictionary<string, object>();

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
            foreach (var p in source._properties)
            {
                _properties[p.Key] = p.Value;
            }
        }

        internal Material()
        {
        }

        public Color color { get; set; } = Color.white;

        public Texture mainTexture { get; set; }

        public void SetColor(string name, Color value) => _properties[name] = value;

        public Color GetColor(string name) => _properties.TryGetValue(name, out object v) ? (Color)v : Color.white;

        public void SetFloat(string name, float value) => _properties[name] = value;

        public float GetFloat(string name) => _properties.TryGetValue(name, out object v) ? (float)v : 0f;
    }

    public sealed class AnimationClip : Object
    {
        public float length { get; internal set; }
    }
}
