using Cyrivan.EngagementsNs.GameNs;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The engagement mini-games' screen: one panel per game type (gameUIs, by
    /// EngagementGameManager.GameType, none where a game has no screen); the game shown gets its
    /// runner.
    /// </summary>
    public class EngagementGameUICtr : MonoBehaviour
    {
        [SerializeField]
        EngagementGameUIBase[] gameUIs;

        EngagementGameUIBase cur;

        public void ShowGame(EngagementGameManager.GameType type, EngagementGameRunner runner)
        {
            for (int i = 0; i < gameUIs.Length; i++)
            {
                if (gameUIs[i] != null)
                {
                    gameUIs[i].gameObject.SetActive(i == (int)type);
                }
            }
            cur = gameUIs[(int)type];
            if (cur != null)
            {
                cur.StartGame(runner);
            }
        }

        /// <summary>
        /// The game's panel decides whether to leave (it may ask first); a game with no panel is
        /// left at once.
        /// </summary>
        public void TryExitGameUI()
        {
            if (cur != null)
            {
                cur.TryEndGameUI();
            }
            else
            {
                Module<EngagementGameManager>.Self.ForceEndGame();
            }
        }
    }
}
