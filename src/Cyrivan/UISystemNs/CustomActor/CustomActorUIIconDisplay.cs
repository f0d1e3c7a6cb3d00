using UnityEngine;

namespace Cyrivan.UISystemNs.CustomActor
{
    /// <summary>
    /// A page's icon in the character creator's top menu, lit while its page shows.
    /// </summary>
    public class CustomActorUIIconDisplay : MonoBehaviour
    {
        [SerializeField]
        GameObject highlight;

        public bool CurrentShow
        {
            get { return highlight.activeSelf; }
            set { highlight.SetActive(value); }
        }
    }
}
