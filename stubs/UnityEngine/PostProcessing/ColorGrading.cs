// Stand-in for the post-processing stack's ColorGrading (UnityEngine.Rendering.PostProcessing): the colour grading effect's settings.
namespace UnityEngine.Rendering.PostProcessing
{
    public sealed class ColorGrading : PostProcessEffectSettings
    {
        public FloatParameter temperature = new FloatParameter { value = 0f };
    }
}
