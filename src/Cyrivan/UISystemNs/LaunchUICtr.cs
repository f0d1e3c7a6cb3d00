using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The title screen: its new-game button starts a new game in the main scene, played from the
    /// HUD; escape closes the sub-panel open over it (load, options), if any.
    /// </summary>
    public class LaunchUICtr : MonoBehaviour
    {
        [SerializeField]
        GameObject[] subPanels;

        public void NewGame()
        {
            Module<Ccc.GameMgr>.Self.NewGameEnterGaming();
            UIStateMgr.Instance.ChangeStateByType(UIStateMgr.StateType.Play);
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
