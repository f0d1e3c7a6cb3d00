// Stand-in for Unity's UnityEngine.UI.HorizontalLayoutGroup: nothing is laid out.
namespace UnityEngine.UI
{
    public class HorizontalLayoutGroup : LayoutGroup
    {
    }
}
