using UnityEngine;

namespace Cyrivan.OverrideDunGenPackage
{
    /// <summary>
    /// A doorway of a room: two doors connect when their types share one (or either has none),
    /// their sizes agree within doorSizeError, and they face each other.
    /// </summary>
    public class OverrideDunGen_Door : MonoBehaviour
    {
        public bool isEnterDoor = true;
        public bool isExitDoor = true;
        public string[] doorTypeArr = new string[0];
        public Vector2 doorSize = Vector2.one;
        public float doorSizeError = 0.01f;
        public string[] flagsArr = new string[0];
        /// <summary>
        /// Shown while the door stays unconnected (a wall that closes it).
        /// </summary>
        public GameObject unconnectFillObj;

        [HideInInspector]
        public bool isConnected;
        [HideInInspector]
        public bool isInMainPath;
        [HideInInspector]
        public OverrideDunGen_Door connectedAnotherDoor;

        public OverrideDunGen_Room hostRoom
        {
            get { return GetComponentInParent<OverrideDunGen_Room>(); }
        }
    }
}
