using Cyrivan.MessageSystem;
using UnityEngine;

namespace Cyrivan.EngagementsNs.GameNs
{
    /// <summary>
    /// Drawing a line with the villager from a start point to an end point, optionally with an
    /// invisible wall keeping the player in the drawing area.
    /// </summary>
    public class DrawLineGameRunner : EngagementGameRunner
    {
        public Vector3 StartPoint { get; private set; }

        public Vector3 EndPoint { get; private set; }

        public override EngagementGameManager.GameType GameType
        {
            get { return EngagementGameManager.GameType.DrawLine; }
        }

        public override EngagementGameResult Result
        {
            get { return null; }
        }

        public void InitGame(Vector3 start, Vector3 end)
        {
            StartPoint = start;
            EndPoint = end;
        }

        /// <summary>
        /// A box wall named id at point, of size scale, facing dir.
        /// </summary>
        public void CreatAirWall(string id, Vector3 point, Vector3 scale, Vector3 dir)
        {
            airWall = new GameObject(id);
            airWall.transform.position = point;
            airWall.transform.rotation = Quaternion.LookRotation(dir);
            airWall.AddComponent<BoxCollider>().size = scale;
        }

        public override void StartGame()
        {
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
