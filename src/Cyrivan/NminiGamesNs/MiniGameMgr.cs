using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan.NminiGamesNs
{
    /// <summary>
    /// Runs one mini-game at a time: Enter starts it (a game still running is left first), Exit
    /// or the game's own end leaves it. The games put their objects under MiniGamesRoot.
    /// </summary>
    public class MiniGameMgr : Module<MiniGameMgr>
    {
        /// <summary>
        /// The console's fishing cheat.
        /// </summary>
        public bool cheatFlag;

        public IMiniGame CurGame { get; private set; }

        public Transform MiniGamesRoot { get; private set; }

        public void Enter(IMiniGame game)
        {
            if (CurGame != null)
            {
                Exit();
            }
            CurGame = game;
            game.OnMiniGameEnd += OnGameEnd;
            game.Enter();
        }

        /// <summary>
        /// Leaves the running game; its end event then clears it.
        /// </summary>
        public void Exit()
        {
            IMiniGame game = CurGame;
            if (game == null)
            {
                return;
            }
            game.Exit();
            if (CurGame == game)
            {
                OnGameEnd();
            }
        }

        void OnGameEnd()
        {
            if (CurGame != null)
            {
                CurGame.OnMiniGameEnd -= OnGameEnd;
                CurGame = null;
            }
        }

        protected override void OnLoad()
        {
            base.OnLoad();
            MiniGamesRoot = new GameObject("MiniGamesRoot").transform;
        }

        protected override void OnTerminate()
        {
            base.OnTerminate();
            Exit();
        }

        protected override void OnRelease()
        {
            base.OnRelease();
            if (MiniGamesRoot != null)
            {
                Object.Destroy(MiniGamesRoot.gameObject);
            }
        }
    }
}
