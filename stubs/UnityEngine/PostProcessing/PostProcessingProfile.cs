// Stand-in for Post-processing stack v1's profile asset and effect models: each model keeps
// whether it is enabled; nothing is rendered.
using System;

namespace UnityEngine.PostProcessing
{
    [Serializable]
    public class PostProcessingModel
    {
        public bool enabled;
    }

    public class PostProcessingProfile : ScriptableObject
    {
        public PostProcessingModel bloom = new PostProcessingModel();
        public PostProcessingModel eyeAdaptation = new PostProcessingModel();
        public PostProcessingModel motionBlur = new PostProcessingModel();
    }
}
