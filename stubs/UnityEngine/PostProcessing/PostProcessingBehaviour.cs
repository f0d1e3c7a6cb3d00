// Stand-in for Post-processing stack v1's UnityEngine.PostProcessing.PostProcessingBehaviour: the
// camera component holding a profile; no effect is rendered.
namespace UnityEngine.PostProcessing
{
    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;
    }
}
