using System;
using UnityEngine;
using Cyrivan.ActorNs;

namespace Cyrivan.EngagementsNs.GameNs
{
	/// <summary>
	/// What an engagement mini-game hands back when it ends (EngagementGameManager.OnEndGame).
	/// </summary>
	public abstract class EngagementGameResult
	{
		public abstract EngagementGameManager.GameType GameType { get; }
	}

	/// <summary>
	/// One engagement mini-game played with a villager (EngagementGameManager.StartGame): EndGame
	/// lets the game settle its mood change (valueChange) and reports it with the result to the
	/// manager, which then exits the game.
	/// </summary>
	public abstract class EngagementGameRunner
	{
		public Actor NpcActor;
		public int NpcId;

		/// <summary>
		/// The date mood the game's outcome gives.
		/// </summary>
		protected int valueChange;

		/// <summary>
		/// An invisible wall the game may put up in the scene (DestroyAirWall takes it down).
		/// </summary>
		protected GameObject airWall;

		public event Action<int, EngagementGameResult> OnGameEnd;

		public abstract EngagementGameManager.GameType GameType { get; }

		public abstract EngagementGameResult Result { get; }

		public abstract void StartGame();

		public abstract void ExitGame();

		public abstract void ResetGame();

		public void EndGame()
		{
			EndGameInternal();
			if (OnGameEnd != null)
			{
				OnGameEnd(valueChange, Result);
			}
		}

		protected virtual void EndGameInternal()
		{
		}

		public void DestroyAirWall()
		{
			if (airWall != null)
			{
				UnityEngine.Object.Destroy(airWall);
				airWall = null;
			}
		}
	}
}
