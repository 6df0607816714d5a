// Stand-in for the post-processing stack's ParameterOverride (UnityEngine.Rendering.PostProcessing): one effect setting's value.
namespace UnityEngine.Rendering.PostProcessing
{
    public class ParameterOverride<T>
    {
        public T value;
    }

    public class FloatParameter : ParameterOverride<float>
    {
    }
}
