using UnityEngine;

namespace Cyrivan.EngagementsNs.GameNs
{
	/// <summary>
	/// The screen of one engagement mini-game, started with the game's runner.
	/// </summary>
	public abstract class EngagementGameUIBase : MonoBehaviour
	{
		public abstract void StartGame(EngagementGameRunner runner);

		public abstract void TryEndGameUI();
	}
}
