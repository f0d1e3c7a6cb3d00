using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The title screen: escape closes the sub-panel open over it (load, options), if any.
    /// </summary>
    public class LaunchUICtr : MonoBehaviour
    {
        [SerializeField]
        GameObject[] subPanels;

        public void canEsc()
        {
            foreach (GameObject panel in subPanels)
            {
                panel.SetActive(false);
            }
        }
    }
}
