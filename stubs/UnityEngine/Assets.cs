// Stand-in for the Unity engine's art assets: AudioClip, Sprite, Material, AnimationClip (UnityEngine).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        internal float _length;
    }

    public sealed class Sprite : Object
    {
    }

    public class Material : Object
    {
    }

    public sealed class AnimationClip : Object
    {
    }
}
