using System;
using Cyrivan.MessageSystem;
using Cyrivan.NminiGamesNs;

namespace Cyrivan
{
    /// <summary>
    /// Gobang (five in a row) with a villager or from the console: entering shows the Gobang screen
    /// (GobangGameState, which takes the Gobang input), leaving takes it down.
    /// </summary>
    public class GobangGame : IMiniGame
    {
        public event Action OnMiniGameEnd;

        public void Enter()
        {
            MessageManager.Instance.Dispatch("ShowGobangGame", null, DispatchType.IMME);
        }

        public void Exit()
        {
            MessageManager.Instance.Dispatch("PopUiState", null, DispatchType.IMME);
            if (OnMiniGameEnd != null)
            {
                OnMiniGameEnd();
            }
        }
    }
}
