using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The trial dungeon's level selector: at the entrance the player may leave it, inside the
    /// dungeon (between floors) a level must be chosen.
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

        public bool CanEsc { get; private set; }

        public void Show(StateEnum state)
        {
            entrancePanel.SetActive(state == StateEnum.Entrance);
            dungeonPanel.SetActive(state == StateEnum.Dungeon);
        }

        public void SetCanEsC(StateEnum state)
        {
            CanEsc = state != StateEnum.Dungeon;
        }
    }
}
