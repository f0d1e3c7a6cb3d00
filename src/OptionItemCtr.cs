/*
 * Applies the graphics options to one camera and its image effects: fastest mode turns off the sky
 * texture and depth of field, and normal mode turns them on. Both set the far clip from
 * OptionsMgr. The mode is applied again when OptionsMgr raises its fastest-mode event or the
 * quality level changes. Outside cut scenes, sun shafts follow the MotionBlur option every frame.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Pelnorex.ImageEffect;
using Cyrivan;
using Cyrivan.GameFlagNs;


public class OptionItemCtr : MonoBehaviour {

	#region InspectorData

	[SerializeField] Camera mainCamera;

	[SerializeField] GlobalFog screenFog;

	[SerializeField] SkyboxTexture skyTex;

	[SerializeField] DepthOfField dof;

	[SerializeField] SunShafts sunShafts;

	#endregion


	/// <summary>
	/// The camera's inspector far clip, kept so each mode change starts from the original value and
	/// not an already reduced one.
	/// </summary>
	float farClip;

	
	[SerializeField] bool lastFullScreen = false;

	/// <summary>
	/// Starts at 0, so the first Update on any other quality level applies the mode again.
	/// </summary>
	int lastGraphicQuality;

	#region LifeCycle

	void Start()
	{
		Init();

		Singleton<Cyrivan.OptionNs.OptionsMgr>.Self.Graphic_FastestModeChange += ChangeMode;

		ChangeMode((bool)Singleton<Cyrivan.OptionNs.OptionsMgr>.Self.FastestMode);

		lastFullScreen = (bool)Singleton<Cyrivan.OptionNs.OptionsMgr>.Self.FullScreen;
	}

	void OnDestroy()
	{
		// Unsubscribing keeps the manager's event from calling into a destroyed component.
		Singleton<Cyrivan.OptionNs.OptionsMgr>.Self.Graphic_FastestModeChange -= ChangeMode;
	}
	#endregion

	#region Function

	void Init()
	{
		if (mainCamera != null)
		{
			farClip = mainCamera.farClipPlane;
		}
	}

	void Update()
	{

		if (sunShafts != null) {
			var b = Singleton<GameFlag>.Self.HasFlag( Cyrivan.GameFlagNs.Flag.CutScene );
			if (!b) {
				if ((bool)Singleton<Cyrivan.OptionNs.OptionsMgr>.Self.MotionBlur && !sunShafts.enabled)
				{
					sunShafts.enabled = true;
				}
				else if (!(bool)Singleton<Cyrivan.OptionNs.OptionsMgr>.Self.MotionBlur && sunShafts.enabled)
				{
					sunShafts.enabled = false;
				}
			}
		}

		if (lastGraphicQuality != QualitySettings.GetQualityLevel())
		{
			ChangeMode((bool)Singleton<Cyrivan.OptionNs.OptionsMgr>.Self.FastestMode);
			lastGraphicQuality = QualitySettings.GetQualityLevel();
		}
	}

	void AppFastMode()
	{
		//Sky
		if (mainCamera != null)
		{
			mainCamera.farClipPlane = Cyrivan.Singleton<Cyrivan.OptionNs.OptionsMgr>.Self.GetCameraFarclip(farClip);
		}
		
		//Fog
		if (screenFog != null)
		{
			screenFog.enabled = true;
		}

		//SkyTex
		if (skyTex != null)
		{
			skyTex.enabled = false;
		}

		//DOF
		if (dof != null)
		{
			dof.enabled = false;
		}

	}

	void ApplyNormalMode()
	{
		//Sky
		if (mainCamera != null)
		{
            mainCamera.farClipPlane = Cyrivan.Singleton<Cyrivan.OptionNs.OptionsMgr>.Self.GetCameraFarclip(farClip);
		}

		//Fog
		if (screenFog != null)
		{
			screenFog.enabled = true;
		}

		//SkyTex
		if (skyTex != null)
		{
			// The sky texture shows only when the resulting far clip reaches 1250.
			if (mainCamera.farClipPlane >= 1250)
			{
				skyTex.enabled = true;
			}
			else
			{
				skyTex.enabled = false;
			}
		}

		//DOF
		if (dof != null)
		{
			dof.enabled = true;
		}
	}

	void ChangeMode(bool fastestMode)
	{
		if (fastestMode)
		{
			AppFastMode();
		}
		else
		{ 
			ApplyNormalMode();
		}
	}
	
	#endregion
}
