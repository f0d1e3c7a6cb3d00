// Stand-in for Unity's UnityEngine.UI.GridLayoutGroup: nothing is laid out.
namespace UnityEngine.UI
{
    public class GridLayoutGroup : LayoutGroup
    {
    }
}
