/*
 * Holds the four sky corners set by InitGame, opens the engagement game screen when the game
 * starts, and pops that screen's UI state on exit; there is no result, and a reset does nothing.
 */
using Cyrivan.MessageSystem;
using UnityEngine;

namespace Cyrivan.EngagementsNs.GameNs
{
    /// <summary>
    /// Looking at the stars with the villager: the part of the sky looked at, by its corners
    /// (left/right, bottom/top).
    /// </summary>
    public class ConstellationGameRunner : EngagementGameRunner
    {
        public Vector3[] SkyCorners { get; private set; }

        public override EngagementGameManager.GameType GameType
        {
            get { return EngagementGameManager.GameType.Constellation; }
        }

        public override EngagementGameResult Result
        {
            // With no result, EndGame reports only valueChange and null to its listeners.
            get { return null; }
        }

        public void InitGame(Vector3 lb, Vector3 rb, Vector3 lt, Vector3 rt)
        {
            // Array order is lb, rb, lt, rt (indices 0 to 3), so readers index by that order.
            SkyCorners = new[] { lb, rb, lt, rt };
        }

        public override void StartGame()
        {
            // The runner is passed along so the screen can read SkyCorners.
            MessageManager.Instance.Dispatch("EngagementGameUI", new object[] { GameType, this }, DispatchType.IMME);
        }

        public override void ExitGame()
        {
            MessageManager.Instance.Dispatch("PopUiState", null, DispatchType.IMME);
        }

        public override void ResetGame()
        {
        }
    }
}
