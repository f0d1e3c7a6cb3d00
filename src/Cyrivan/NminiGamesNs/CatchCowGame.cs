using System;
using UnityEngine;

namespace Cyrivan.NminiGamesNs
{
    /// <summary>
    /// The catch-cow mini-game: the game prefab under the mini-games' root, ropes thrown from the
    /// rope's spot and caught animals pulled to the pull spot; gameOver gets the number caught.
    /// Leaving ends the round, which gives its rewards.
    /// </summary>
    public class CatchCowGame : IMiniGame
    {
        const string prefabPath = "Prefabs/CatchCowGame";

        readonly Transform root;
        readonly Transform ropeTrans;
        readonly GameObject uiRoot;
        readonly Transform pullTrans;

        GameObject gameObj;
        CatchCowGameCtr ctr;

        public Action<int> gameOver;

        public event Action OnMiniGameEnd;

        public CatchCowGame(Transform root, Transform ropeTrans, GameObject uiRoot, Transform pullTrans)
        {
            this.root = root;
            this.ropeTrans = ropeTrans;
            this.uiRoot = uiRoot;
            this.pullTrans = pullTrans;
        }

        public void Enter()
        {
            gameObj = GameUtils.AddChild(root.gameObject, MiniResMgr.Load(prefabPath));
            ctr = gameObj.GetComponent<CatchCowGameCtr>();
            ctr.gameOver = OnGameOver;
            ctr.InitGame(gameObj, ropeTrans, uiRoot, pullTrans);
            ctr.StartGame();
        }

        public void Exit()
        {
            if (ctr != null)
            {
                ctr.EndGame();
                UnityEngine.Object.Destroy(gameObj);
                ctr = null;
            }
            if (OnMiniGameEnd != null)
            {
                OnMiniGameEnd();
            }
        }

        public bool IsNormalEnd()
        {
            return ctr == null || ctr.IsNormalEnd();
        }

        public void MouseLeftDown()
        {
            if (ctr != null)
            {
                ctr.UpdateMouseDown();
            }
        }

        void OnGameOver(int count)
        {
            if (gameOver != null)
            {
                gameOver(count);
            }
        }
    }
}
