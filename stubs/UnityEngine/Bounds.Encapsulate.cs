// Stand-in for Unity's Bounds.Encapsulate: grows the box to hold another box, as Unity does.
namespace UnityEngine
{
    public partial struct Bounds
    {
        public void Encapsulate(Bounds bounds)
        {
            SetMinMax(Vector3.Min(min, bounds.min), Vector3.Max(max, bounds.max));
        }
    }
}
