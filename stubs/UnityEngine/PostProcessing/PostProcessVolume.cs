// Stand-in for the post-processing stack's PostProcessVolume (UnityEngine.Rendering.PostProcessing): holds the profile a camera shows.
namespace UnityEngine.Rendering.PostProcessing
{
    public sealed class PostProcessVolume : MonoBehaviour
    {
        public PostProcessProfile profile;
    }
}
