using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The icons drawn over actors in the world. They show while no hider holds them hidden.
    /// </summary>
    public class Actor3DUIMgr : MonoBehaviour
    {
        private BoolLogic hiders = new BoolLogicOr();

        /// <summary>
        /// active false adds the hider, true removes it again.
        /// </summary>
        public void SetActive(BoolTrue hider, bool active)
        {
            if (active)
            {
                hiders.Remove(hider);
            }
            else
            {
                hiders.Add(hider);
            }
            gameObject.SetActive(!hiders.Result);
        }
    }
}
