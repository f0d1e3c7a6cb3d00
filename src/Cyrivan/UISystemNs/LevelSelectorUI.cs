using Cyrivan.DungeonModuleNs;
using Cyrivan.ModuleNs;
using UnityEngine;
using UnityEngine.UI;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The trial dungeon's level selector: at the entrance the player may leave it, inside the
    /// dungeon (between floors) a level must be chosen. Each difficulty of the trial table has its
    /// button (the first for difficulty 1); one is open once unlocked and while the day has the
    /// time the run takes. Choosing one closes the selector and starts the run.
    /// </summary>
    public class LevelSelectorUI : MonoBehaviour
    {
        public enum StateEnum
        {
            Entrance,
            Dungeon,
        }

        [SerializeField]
        GameObject entrancePanel;
        [SerializeField]
        GameObject dungeonPanel;
        [SerializeField]
        Button[] levelButtons;

        public bool CanEsc { get; private set; }

        public void Show(StateEnum state)
        {
            entrancePanel.SetActive(state == StateEnum.Entrance);
            dungeonPanel.SetActive(state == StateEnum.Dungeon);

            TrialRandomDungeonManager mgr = Module<TrialRandomDungeonManager>.Self;
            for (int i = 0; i < levelButtons.Length; i++)
            {
                int difficulty = i + 1;
                levelButtons[i].gameObject.SetActive(TrialRandomDungeonRuleData.GetRefData(difficulty) != null);
                levelButtons[i].interactable = difficulty <= mgr.MaxLevel && mgr.CheckTimeEnough(difficulty);
            }
        }

        public void SetCanEsC(StateEnum state)
        {
            CanEsc = state != StateEnum.Dungeon;
        }

        public void SelectLevel(int difficulty)
        {
            UIStateMgr.Instance.PopState();
            Module<TrialRandomDungeonManager>.Self.CreateDungeon(difficulty);
        }
    }
}
