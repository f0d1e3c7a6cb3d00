using Cyrivan.NminiGamesNs;
using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The mini-games' screen: one panel per MiniGameType (gameUIs); the one of the game started
    /// shows until the game ends.
    /// </summary>
    public class MiniGameUICtr : MonoBehaviour
    {
        [SerializeField]
        GameObject[] gameUIs;

        /// <summary>
        /// With visible false the panel starts hidden (the game shows it when it needs it).
        /// </summary>
        public void ShowGame(MiniGameType type, IMiniGame game, bool visible = true)
        {
            for (int i = 0; i < gameUIs.Length; i++)
            {
                gameUIs[i].SetActive(i == (int)type && visible);
            }
            GameObject panel = gameUIs[(int)type];
            game.OnMiniGameEnd += () => panel.SetActive(false);
        }
    }
}
