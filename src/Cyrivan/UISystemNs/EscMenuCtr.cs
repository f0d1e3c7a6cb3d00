using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The escape panel. After death it keeps only what a dead player can do (load a save,
    /// leave): the entries only for the living are hidden. Its save, options and guide buttons
    /// open their panels through the menu's state.
    /// </summary>
    public class EscMenuCtr : MonoBehaviour
    {
        [SerializeField]
        GameObject[] aliveOnly;

        public void SetToDeadMode()
        {
            foreach (GameObject entry in aliveOnly)
            {
                entry.SetActive(false);
            }
        }

        public void ShowArchive()
        {
            State.ShowArchiveUI();
        }

        public void ShowOption()
        {
            State.ShowOptionUI();
        }

        public void ShowGuide()
        {
            State.ShowGuideContent();
        }

        EscMenuState State
        {
            get { return UIStateMgr.Instance.GetStateByType(UIStateMgr.StateType.EscPanel).GetComponent<EscMenuState>(); }
        }
    }
}
