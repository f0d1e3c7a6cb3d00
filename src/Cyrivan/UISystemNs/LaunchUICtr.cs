using Cyrivan.MessageSystem;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The title screen: its new-game button makes a new game and opens the character creator on
    /// its player (whose confirm plays it); escape closes the sub-panel open over it (load,
    /// options), if any.
    /// </summary>
    public class LaunchUICtr : MonoBehaviour
    {
        [SerializeField]
        GameObject[] subPanels;

        public void NewGame()
        {
            Module<Ccc.GameMgr>.Self.NewGame();
            MessageManager.Instance.Dispatch("PlayerEditUI", null);
        }

        public void canEsc()
        {
            foreach (GameObject panel in subPanels)
            {
                panel.SetActive(false);
            }
        }
    }
}
