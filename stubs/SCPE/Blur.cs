// Stand-in for the SCPE post-processing pack's Blur effect (SCPE): its settings in a profile.
using UnityEngine.Rendering.PostProcessing;

namespace SCPE
{
    public sealed class Blur : PostProcessEffectSettings
    {
        public FloatParameter amount = new FloatParameter { value = 0f };
    }
}
