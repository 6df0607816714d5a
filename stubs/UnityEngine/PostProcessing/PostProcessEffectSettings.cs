// Stand-in for the post-processing stack's PostProcessEffectSettings (UnityEngine.Rendering.PostProcessing): one effect in a profile.
namespace UnityEngine.Rendering.PostProcessing
{
    public abstract class PostProcessEffectSettings : ScriptableObject
    {
    }
}
