// Stand-in for Unity's UnityEngine.UI.RawImage: nothing is drawn.
namespace UnityEngine.UI
{
    public class RawImage : Graphic
    {
    }
}
