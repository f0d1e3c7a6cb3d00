using System;
using Cyrivan.ArchiveNs;
using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The save panel: saves the game, loads the save, or closes (back to the menu it was opened
    /// from, preMenu).
    /// </summary>
    public class ArchiveUICtr : MonoBehaviour
    {
        [NonSerialized]
        public GameObject preMenu;

        public event Action onClose;

        public void Save()
        {
            Singleton<Archive>.Instance.SaveCurPlayer();
        }

        /// <summary>
        /// False when there is no save.
        /// </summary>
        public bool Load()
        {
            if (!Singleton<Archive>.Instance.LoadCurPlayer())
            {
                return false;
            }
            // Played on as a new game is (the screens unwound to play, the game going on), the story
            // going on from where the save left its scripts.
            Cyrivan.ModuleNs.Module<Ccc.GameMgr>.Self.NewGameEnterGaming();
            return true;
        }

        public void Close()
        {
            Destroy(gameObject);
            if (onClose != null)
            {
                onClose();
            }
        }
    }
}
