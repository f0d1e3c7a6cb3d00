using Cyrivan.MessageSystem;

namespace Cyrivan.EngagementsNs.GameNs
{
    /// <summary>
    /// The seesaw with the villager: the seesaw's starter in the scene (TeetGameStarterCtr) sets
    /// the game up for the villager on "TeeterGameStart".
    /// </summary>
    public class TeeterGameRunner : EngagementGameRunner
    {
        public override EngagementGameManager.GameType GameType
        {
            get { return EngagementGameManager.GameType.TeeterGame; }
        }

        public override EngagementGameResult Result
        {
            get { return null; }
        }

        public override void StartGame()
        {
            MessageManager.Instance.Dispatch("TeeterGameStart", new object[] { NpcActor }, DispatchType.IMME);
        }

        public override void ExitGame()
        {
        }

        public override void ResetGame()
        {
        }
    }
}
