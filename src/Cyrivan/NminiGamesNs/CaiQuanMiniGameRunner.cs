using System;
using Cyrivan.MessageSystem;
using Cyrivan.ModuleNs;

namespace Cyrivan.NminiGamesNs
{
    /// <summary>
    /// One game of rock-paper-scissors with a villager, played on the mini-game screen's CaiQuan
    /// panel; it counts as the villager's game of the day.
    /// </summary>
    public class CaiQuanMiniGameRunner : IMiniGame
    {
        readonly int npcId;

        public event Action OnMiniGameEnd;

        public CaiQuanMiniGameRunner(int npcId)
        {
            this.npcId = npcId;
        }

        public void Enter()
        {
            Module<CaiQuanMiniGameModule>.Self.SetPlayed(npcId);
            MessageManager.Instance.Dispatch("MiniGameUI", new object[] { MiniGameType.CaiQuan, this }, DispatchType.IMME);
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
