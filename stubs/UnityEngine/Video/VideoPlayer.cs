// Stand-in for Unity's VideoPlayer (UnityEngine.Video): holds the clip it would play.
namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
        public VideoClip clip;
    }
}
