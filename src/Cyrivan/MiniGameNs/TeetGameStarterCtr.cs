/*
 * Starts the seesaw mini-game, either from the "TeeterGameStart" message or from a direct call. It
 * hides the idle models, sends the camera pivot, and creates the game prefab as a child if none
 * exists. It then runs the prefab's TeeterGameCtr and listens for its end. When the game ends, the
 * models are shown again and the instance is destroyed, so each game gets a fresh prefab.
 */
using Cyrivan;
using Cyrivan.ActorNs;
using Cyrivan.ItemDropNs;
using Cyrivan.ModuleNs;
using Cyrivan.UISystemNs;
using WhiteCat.Tween;
using System;
using UnityEngine;
using Cyrivan.MessageSystem;

namespace Cyrivan.MiniGameNs
{
    public class TeetGameStarterCtr : MonoBehaviour
    {


        [SerializeField]
        GameObject[] model;

        [SerializeField]
        GameObject prefab;

        [SerializeField]
        Transform camPivot;

        TeeterGameCtr teetGameCtr;

        // Use this for initialization
        void Start()
        {
            MessageManager.Instance.Subscribe("TeeterGameStart", StartGame);
            InitStarter();
        }

        /// <summary>
        /// The first message argument is cast with as, so a value that is not an Actor becomes a
        /// null npcActor.
        /// </summary>
        void StartGame(object[] objs)
        {
            StartGame(objs[0] as Actor);
        }

        void OnDestroy()
        {
            MessageManager.Instance.Unsubscribe("TeeterGameStart", StartGame);
        }

        void InitStarter()
        {
            GameUtils.ActiveGameobjs(model, true);
        }

        public void StartGame(Actor npcActor = null)
        {
            MessageManager.Instance.Dispatch("TeeterGamePivort",new object[] { camPivot.transform.position, camPivot.transform.rotation }, DispatchType.MANUAL, 2.0f);
            GameUtils.ActiveGameobjs(model, false);
            if (teetGameCtr == null)
            {
                GameObject gm = GameUtils.AddChild(gameObject, prefab, false);
                teetGameCtr = gm.GetComponentInChildren<TeeterGameCtr>();
            }
            teetGameCtr.gameObject.SetActive(true);
            teetGameCtr.StartGame(npcActor);
            // The handler is added on every start, and OnGameEnd removes it.
            teetGameCtr.OnGameEnd += OnGameEnd;
        }

        void OnGameEnd(int points)
        {
            GameUtils.ActiveGameobjs(model, true);
            teetGameCtr.OnGameEnd -= OnGameEnd;
            teetGameCtr.gameObject.SetActive(false);

            if (teetGameCtr != null && teetGameCtr.gameObject != null)
                GameObject.Destroy(teetGameCtr.gameObject);

            // Clearing the reference makes the next StartGame build a new instance.
            teetGameCtr = null;
        }

        /// <summary>
        /// Pops the UI state and shows the idle models again, but does not touch any running game
        /// instance.
        /// </summary>
        public void ExitGame()
        {
            UIStateMgr.Instance.PopState(false);
            InitStarter();
        }
    }
}
