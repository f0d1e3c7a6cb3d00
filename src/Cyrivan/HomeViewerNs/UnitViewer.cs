using Cyrivan.HomeNs;
using UnityEngine;

namespace Cyrivan.HomeViewerNs
{
    /// <summary>
    /// The object in the home scene that shows a placed unit; FarmModule hands it its unit once it
    /// is made from the item's model.
    /// </summary>
    public class UnitViewer : MonoBehaviour
    {
        public Unit Unit { get; private set; }

        public virtual void SetUnit(Unit unit)
        {
            Unit = unit;
        }
    }
}
