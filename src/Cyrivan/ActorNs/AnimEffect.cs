using UnityEngine;

namespace Cyrivan.ActorNs
{
    /// <summary>
    /// What an actor's animations show besides the body: the treasure held up by the reveal.
    /// </summary>
    public class AnimEffect : MonoBehaviour
    {
        [SerializeField]
        private GameObject treasure;

        public void HideTreasure()
        {
            if (treasure != null)
            {
                treasure.SetActive(false);
            }
        }
    }
}
