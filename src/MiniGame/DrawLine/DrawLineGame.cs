using System;
using Cyrivan;
using Cyrivan.ActorNs;
using Cyrivan.InputSolutionNs;
using Cyrivan.ModuleNs;
using Cyrivan.NminiGamesNs;
using UnityEngine;
using Object = UnityEngine.Object;

namespace MiniGame.DrawLine
{
    /// <summary>
    /// The line-drawing mini-game: its board is the prefab its config names (under
    /// Resources/MiniGame/DrawLine/), put under the given parent, or else among the mini-games at
    /// the player's feet; the player draws with the draw-line input, with the villager npc when one
    /// is given. Leaving takes the board down and gives the input back.
    /// </summary>
    public class DrawLineGame : IMiniGame
    {
        const string ConfigPath = "MiniGame/DrawLine/";

        private readonly string config;
        private readonly Transform parent;
        private readonly Actor player;

        public Actor Npc { get; private set; }

        public GameObject Board { get; private set; }

        public event Action OnMiniGameEnd;

        public DrawLineGame(string config, Transform parent, Actor player, Actor npc)
        {
            this.config = config;
            this.parent = parent;
            this.player = player;
            Npc = npc;
        }

        public void Enter()
        {
            GameObject prefab = Resources.Load<GameObject>(ConfigPath + config);
            if (parent != null)
            {
                Board = Object.Instantiate(prefab, parent);
            }
            else
            {
                Actor actor = player != null ? player : Module<Player>.Self.actor;
                Board = Object.Instantiate(prefab, Module<MiniGameMgr>.Self.MiniGamesRoot);
                Board.transform.position = actor.transform.position;
            }
            Module<InputSolutionModule>.Self.Push(SolutionType.DrawLineGame);
        }

        public void Exit()
        {
            if (Board == null)
            {
                return;
            }
            Object.Destroy(Board);
            Board = null;
            Module<InputSolutionModule>.Self.Pop();
            if (OnMiniGameEnd != null)
            {
                OnMiniGameEnd();
            }
        }
    }
}
