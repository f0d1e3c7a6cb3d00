/*
 * Links the host game to the catch-cow mini game through a lazily created singleton.
 * ReadyEnterGame and EnterGame take the cow root and the center object as arguments 0 and 1. The
 * first switches UI state, focuses the camera, stops time, pushes the mini-game input scheme and
 * enables the center's trigger collider; the second enters a new CatchCowGame through MiniGameMgr.
 * ReadyExit undoes that setup, and Exit either fades out directly or first asks for confirmation.
 */
using System;
using UnityEngine;
using Cyrivan.ModuleNs;
using Cyrivan.FormulaSystemNs;
using Cyrivan.DeliveryNs;

namespace Cyrivan.NminiGamesNs
{
	public class CatchCowAdaptor
	{
		static CatchCowAdaptor _instance = null;
		public static CatchCowAdaptor Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new CatchCowAdaptor();
				}
				return _instance;
			}
		}
	
		private CatchTrigger trigger;
		/// <summary>
		/// The same instance must go to AddTimeStop and RemoveTimeStop, so it is created once and
		/// kept for the adaptor's life.
		/// </summary>
		private BoolTrue boolTrue;
		public CatchCowAdaptor()
		{
			boolTrue = new BoolTrue ();
		}

		public void ReadyEnterGame(params object[] sender)
		{
			System.Array array = sender;
			// "as" yields null when an argument is not a GameObject.
			GameObject cowroot = array.GetValue(0) as GameObject;
			GameObject center = array.GetValue(1) as GameObject;
			Cyrivan.UISystemNs.UIStateMgr.Instance.ChangeStateByType (Cyrivan.UISystemNs.UIStateMgr.StateType.EmptyNoCursor);

			InitCamera(cowroot);

			Module<TimeManager>.Self.AddTimeStop (boolTrue);

			Module<InputSolutionNs.InputSolutionModule>.Self.Push(InputSolutionNs.SolutionType.MiniCatchCow);
           
            BoxCollider collider = center.GetComponent<BoxCollider>();

			// Kept so ReadyExit can recover the actors and disable the same collider again.
			trigger = center.GetComponent<CatchTrigger>();
			collider.enabled = true;

		}

		public void EnterGame(params object[] sender)
		{
			GameObject cowroot = sender.GetValue(0) as GameObject;
			GameObject center = sender.GetValue(1) as GameObject;
            Module<UIGuideModule>.Self.TryActivate(UIGuideModule.GuideType.CatchCowGame);
			Module<MiniGameMgr>.Self.Enter(new CatchCowGame(Module<MiniGameMgr>.Self.MiniGamesRoot, cowroot.transform, UISystemNs.UIStateComm.Instance.UiRoot,center.transform));

            (Module<MiniGameMgr>.Self.CurGame as CatchCowGame).gameOver = GameOver;
		}

        void GameOver(int cowNum)
        {
            
        }

		public void ReadyExit()
		{
			ResetCamera ();
			Module<TimeManager>.Self.RemoveTimeStop (boolTrue);

			// trigger is still null if ReadyEnterGame never ran.
			if (trigger != null)
			{
				trigger.RecoverActors();
				BoxCollider collider = trigger.GetComponent<BoxCollider>();
				collider.enabled = false;
			}
		}

        void ExitConfirm()
        {

            // Starts the exit fade and attaches a CatchCowUserData with data 1 as its payload.
            ScreenMaskNs.FadeMask.Instance.FadeIn(0, 2, TextMgr.GetStr(100408), true, -1, new CatchCowUserData() { data = 1 });
        }

        public void Exit()
        {
            // A normal end, or no running game, skips the prompt. Otherwise ExitConfirm becomes
            // the confirm callback of a choice dialog.
            if (IsNormalEnd())
            {
                ExitConfirm();
            }
            else
            {
                Action confirm = ExitConfirm;
                MessageSystem.MessageManager.Instance.Dispatch("ChoiceTipsUI",
                        new object[]{
                                 confirm,
                                 null,
                                 null,
                                 null,
                                 TextMgr.GetStr(101044),
                                 false,
                },
                        MessageSystem.DispatchType.IMME, 2f);
            }
        }

        public bool  IsNormalEnd()
        {
            // With no current CatchCowGame, the exit counts as normal.
            return curCowGame == null ? true : curCowGame.IsNormalEnd();
        }

        public void ExitGame()
        {
            Module<MiniGameMgr>.Self.Exit();
        }

        public CatchCowGame curCowGame
        {
            get { return Module<MiniGameMgr>.Self.CurGame as CatchCowGame; }
        }

        public void MouseLeftDown()
        {
            if (curCowGame != null)
            {
                curCowGame.MouseLeftDown();
            }
        }
        public void InitCamera(GameObject target)
        {
            CameraSystemNs.CameraManager.Instance.SendArgumentsToComponent("StartFocus", new object[]
            {
                new CameraSystemNs.CameraStartFocusArg().StartFocusConf
                (
                    true,
					target.transform.position,
					target.transform.rotation,
					this
                )
            });
        }

        public void ResetCamera()
        {
            CameraSystemNs.CameraManager.Instance.SendArgumentsToComponent("StartFocus", new object[]
            {
                new CameraSystemNs.CameraStartFocusArg().StopFocusConf
                (
                    true,
					this
                )
            });
        }
    }
}
