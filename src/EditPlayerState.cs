/*
 * Player appearance editor state that pauses time. Start registers three listeners. Entering
 * pushes the edit input solution and saves, then disables, motion blur. Exiting pops the input and
 * restores blur. Popping destroys the editor, unpauses the camera and lifts the weather turn-off
 * if objs[0] was true. EditPlayer builds the editor from objs, points it at the player model,
 * pauses the camera, plays Idle and starts background music.
 */
using UnityEngine;
using System;
using StateNs.StackState;
using Cyrivan.UISystemNs;
using Cyrivan;
using Cyrivan.UISystemNs.CustomActor;
using Cyrivan.EventNs;
using Cyrivan.ModuleNs;
using Cyrivan.InputSolutionNs;
using Cyrivan.WeatherNs;
using Cyrivan.AudioNs;

public class EditPlayerState : StateComponent
{
	public GameObject editPlayer;
	private CustomActorUIBase editUi;
    private bool tempMotion;
	/// <summary>
	/// The same instance goes to AddTurnOff and RemoveTurnOff, and both calls are gated by objs[0].
	/// </summary>
	private BoolTrue weatherPause = new BoolTrue();

	public override UIStateMgr.StateType type
	{
		get
		{
			return UIStateMgr.StateType.EditPlayer;
		}
	}

	protected override bool TimePauseInternal
	{
		get
		{
			return true;
		}
	}

	void Start()
	{
		onPop.AddListener (() =>
		{
			UnityEngine.Object.Destroy(editPlayer);
			Cyrivan.CameraSystemNs.CameraManager.Instance.Pause = false;
			if ((bool)objs[0])
			{
				Module<WeatherModule>.Self.RemoveTurnOff(weatherPause);
			}
		});

		onExit.AddListener (() =>
		{
			Module<InputSolutionModule>.Self.Pop();
			Singleton<Cyrivan.OptionNs.OptionsMgr>.Self.MotionBlur.SetValue(tempMotion);
		});

		onEnter.AddListener (() => 
		{
			Module<InputSolutionModule>.Self.Push (Cyrivan.InputSolutionNs.SolutionType.PlayerEditUI);
            tempMotion = (bool)Singleton<Cyrivan.OptionNs.OptionsMgr>.Self.MotionBlur;
            Singleton<Cyrivan.OptionNs.OptionsMgr>.Self.MotionBlur.SetValue(false);
        });
	}

	public void EditPlayer()
	{	
		// objs[0] true picks the full edit prefab; false picks the hair-only one.
		editPlayer = GameUtils.AddChild(UIStateComm.Instance.UiRoot, (bool)objs[0] ? "Prefabs/PlayerEditUI" : "Prefabs/PlayerHairEditUI", false);
		editUi = editPlayer.GetComponent<CustomActorUIBase>();
		editUi.targetObj = Module<Player>.Self.actor.modelRoot;

		// With a third argument, objs[1] is an end callback and objs[2] a Transform, both passed
		// to the hair editor.
		if(objs.Length > 2)
		{
			(editUi as CustomActorUIHair).SetEndCb(
				(Action)objs[1],
				(Transform)objs[2]
			);
		}
		

		editPlayer.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
		editPlayer.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

		Cyrivan.CameraSystemNs.CameraManager.Instance.Pause = true;
		Module<Cyrivan.Player>.Self.actor.motor.PlayAnimation("Idle",-0.1f);
		if ((bool)objs[0])
		{
			Module<WeatherModule>.Self.AddTurnOff(weatherPause);
		}

		Module<AudioModule>.Self.PlayBGM (1002);
	}

	/// <summary>
	/// show reaches the shader as a float. Every material of the first SkinnedMeshRenderer under
	/// the model gets it, and nothing happens when the player has no actor.
	/// </summary>
	public void SetDither(int show)
	{
		if (Module<Player>.Self.actor == null) return;
		var mats = Module<Player>.Self.actor.modelRoot.GetComponentInChildren<SkinnedMeshRenderer> ().materials;
		foreach (var mat in mats)
		{
			mat.SetFloat ("_UseDither", show);
		}
	}

	public void SetHandItem(bool show)
	{
		if (show)
		{
			Module<Cyrivan.Player>.Self.ReleaseExtraItem ();
		}
		else 
		{
			Module<Cyrivan.Player>.Self.HoldExtraItem (null, false);
		}
	}
		
	public override void OnEsc ()
	{
	}
}
