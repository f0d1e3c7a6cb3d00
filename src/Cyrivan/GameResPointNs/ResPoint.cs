using UnityEngine;

namespace Cyrivan.GameResPointNs
{
    /// <summary>
    /// A resource point in the world, by its id in GameResPointModule (a mission opens it).
    /// </summary>
    public class ResPoint : MonoBehaviour
    {
        public int id;
    }
}
