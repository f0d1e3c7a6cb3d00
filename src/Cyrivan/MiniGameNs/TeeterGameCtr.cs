using System;
using Cyrivan.ActorNs;
using Cyrivan.EngagementsNs.GameNs;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan.MiniGameNs
{
    /// <summary>
    /// The seesaw game: the player's and the villager's seats take their looks, then they jump in
    /// turns, each landing sending the other up, for jumpCount jumps; OnGameEnd gets the jumps done,
    /// and a date's seesaw game (TeeterGameRunner) then ends.
    /// </summary>
    public class TeeterGameCtr : MonoBehaviour
    {
        [SerializeField]
        TeeterActorCtr playerSeat;
        [SerializeField]
        TeeterActorCtr npcSeat;
        [SerializeField]
        int jumpCount = 6;
        [SerializeField]
        float jumpHeight = 1f;

        int jumps;

        public event Action<int> OnGameEnd;

        public void StartGame(Actor npcActor)
        {
            playerSeat.InitActor(Module<Player>.Self.actor, true);
            npcSeat.InitActor(npcActor, false);
            jumps = 0;
            playerSeat.OnJumpEnd = () => Landed(npcSeat);
            npcSeat.OnJumpEnd = () => Landed(playerSeat);
            playerSeat.Jump(jumpHeight);
        }

        void Landed(TeeterActorCtr other)
        {
            jumps++;
            if (jumps >= jumpCount)
            {
                playerSeat.OnJumpEnd = null;
                npcSeat.OnJumpEnd = null;
                if (OnGameEnd != null)
                {
                    OnGameEnd(jumps);
                }
                TeeterGameRunner runner = Module<EngagementGameManager>.Self.CurRunningGame as TeeterGameRunner;
                if (runner != null)
                {
                    runner.EndGame();
                }
                return;
            }
            other.Jump(jumpHeight);
        }
    }
}
