using UnityEngine;

namespace Cyrivan
{
    /// <summary>
    /// The root that objects made at run time are put under (scene items, item boxes, trees,
    /// duel props). Made on first use when no scene holds one.
    /// </summary>
    public class TransRoot : MonoBehaviour
    {
        private static TransRoot instance;

        public static TransRoot self
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject("TransRoot").AddComponent<TransRoot>();
                }
                return instance;
            }
        }

        void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
        }
    }
}
