// Stand-in for the post-processing stack's PostProcessProfile (UnityEngine.Rendering.PostProcessing): a set of effect settings.
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    public sealed class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
        {
            foreach (PostProcessEffectSettings setting in settings)
            {
                // The is test here also matches subclasses of T, while the post-processing stack
                // matches only the exact settings type.
                if (setting is T found)
                {
                    outSetting = found;
                    return true;
                }
            }
            outSetting = null;
            return false;
        }
    }
}
