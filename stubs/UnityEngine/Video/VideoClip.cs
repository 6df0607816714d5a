// Stand-in for Unity's VideoClip (UnityEngine.Video): a video asset, held by reference only.
namespace UnityEngine.Video
{
    public sealed class VideoClip : Object
    {
    }
}
