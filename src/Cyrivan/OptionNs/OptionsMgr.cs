/*
 * Owns the game, graphics and sound options as OptionSlot objects kept in PlayerPrefs, and applies
 * the graphics ones to Unity's screen, quality and LOD settings. Init has to run first: it builds
 * the slots, writes defaults on first run, then loads saved values and applies them. The
 * *_ApplySettings methods only change slot values; saving needs SaveAllData, and taking effect
 * needs Graphic_LoadSettings or Graphic_ApplyFastestMode. Listeners hear about fastest-mode
 * changes through Graphic_FastestModeChange.
 */
using UnityEngine;
using System.Collections.Generic;
using Cyrivan.CccLodNs;

namespace Cyrivan.OptionNs
{
	public class OptionsMgr : Singleton<OptionsMgr>, ISingleton
	{
		/// <summary>
		/// Values for fastest mode; this class reads CamFarClip, the two LOD biases and
		/// NormalShadowDistance, the top of the normal shadow range.
		/// </summary>
		public struct FastestGraphicSetting
		{
			public const float NormalShadowDistance = 400f;

            public const float  CamFarClip = 300f;

			public const float CustomLodDistanceBias = 1;

			public const int CustomLodLevelBias = 3;

			public const float ShadowDistance = 5;

			public const bool ScreenFog = false;

			public const float MainTerrain_PixelError = 200;

			public const float MainTerrain_Distance = 96;

			public const float WaterTerrain_PixelError = 200;

			public const float WaterTerrain_Distance = 320;
		}

		public OptionSlot Cam_Sensitivity;

		public OptionSlot Cam_SensitivityXY;

		public OptionSlot Cam_XVerse;

		public OptionSlot Cam_YVerse;

		public OptionSlot LanguageGame;

		public OptionSlot LanguageVoice;

		public OptionSlot Subtitle;

		public OptionSlot ShowHat;

		public OptionSlot ShowThunder;

		public OptionSlot CamInertance;


		/// <summary>
		/// Casts the Int slot to Language, so stored ints must match the enum's values.
		/// </summary>
		public Language GameLanguage
		{
			get { return (Language)(int)LanguageGame; }
		}

		public Language VoiceLanguage
		{
			get { return (Language)(int)LanguageVoice; }
		}

		public OptionSlot Resolution;

		public OptionSlot FullScreen;

		public OptionSlot VerticalSync;

		public OptionSlot MotionBlur;

		public OptionSlot AntiAlising;

		public OptionSlot GraphicQuality;

		public OptionSlot GrassQuality;

		public OptionSlot ShadowQuality;

		public OptionSlot TextureQuality;
		
		public OptionSlot FastestMode;

		public OptionSlot FrameLock;

        public const int LockFrame = 144;

		public System.Action OnVolumeChange;

		public OptionSlot MainSoundVolume;

		public OptionSlot MusicVolume;

		public OptionSlot EffectVolume;

		public OptionSlot EnvoVolume;

		public OptionSlot VoiceVolume;

		/// <summary>
		/// Every slot sits in this array so LoadAllData and SaveAllData can loop over it; a slot
		/// left out of Init's array is neither loaded nor saved.
		/// </summary>
		OptionSlot[] options;

		/// <summary>
		/// Built on demand by Resolutions; the Resolution option stores an index into this sorted
		/// list.
		/// </summary>
		List<Resolution> resolutions;

		public System.Action<bool> Graphic_FastestModeChange;

		#region Function

		public void Init()
		{
			// Each element assigns the public field and also adds the slot to the array; FrameLock
			// is the one slot given a starting value, true.
			options = new OptionSlot[]{

				Cam_Sensitivity = new OptionSlot("Camera_Sensitivity", DataType.Float),
				Cam_SensitivityXY = new OptionSlot("Camera_SensitivityXY", DataType.Vec2),
				Cam_XVerse = new OptionSlot("Camera_X_Invert", DataType.Bool),
				Cam_YVerse = new OptionSlot("Camera_Y_Invert", DataType.Bool),

				LanguageGame = new OptionSlot("Language_Game", DataType.Int),
				LanguageVoice = new OptionSlot("Language_Sound", DataType.Int),
				Subtitle = new OptionSlot("Subtitle", DataType.Bool),
				ShowHat = new OptionSlot("ShowHead", DataType.Bool),
				ShowThunder = new OptionSlot("ShowThunder", DataType.Bool),
				CamInertance = new OptionSlot("CamInertance", DataType.Bool),

				Resolution = new OptionSlot("Resolution", DataType.Int),
				FullScreen = new OptionSlot("FullScreen", DataType.Bool),
				VerticalSync = new OptionSlot("VerticalSync", DataType.Bool),
				MotionBlur = new OptionSlot("MotionBlur", DataType.Bool),
				AntiAlising = new OptionSlot("AntiAlising", DataType.Int),
				GraphicQuality = new OptionSlot("GraphicQuality", DataType.Int),
				GrassQuality = new OptionSlot("GrassQuality", DataType.Int),
				ShadowQuality = new OptionSlot("ShadowQuality", DataType.Int),
				TextureQuality = new OptionSlot("TextureQuality", DataType.Int),
				FastestMode = new OptionSlot("FastestMode", DataType.Bool),
				FrameLock = new OptionSlot("FrameLock", DataType.Bool, true),
				
				MainSoundVolume = new OptionSlot("MainSoundVolume", DataType.Float),
				MusicVolume = new OptionSlot("MusicVolume", DataType.Float),
				EffectVolume = new OptionSlot("EffectVolume", DataType.Float),
				VoiceVolume = new OptionSlot("VoiceVolume", DataType.Float),
				EnvoVolume = new OptionSlot("EnvoVolume", DataType.Float),
			};

			//is first time ,revert
			if (!PlayerPrefs.HasKey(GraphicQuality.Key))
			{
				// A missing GraphicQuality key counts as first run: defaults for all three groups
				// are set and saved, so the load below reads them back.
				Game_ReversSettings();
				Graphic_ReversSettings();
				Sound_ReversSettings();
				SaveAllData();
			}

			// On later runs this overwrites the starting values from Init with the saved ones.
			LoadAllData();

			Game_LoadSettings();
			Graphic_LoadSettings();
			Sound_LoadSettings();
		}

		public void LoadAllData()
		{
			for (int i = 0; i < options.Length; i++)
			{
				options[i].Load();
			}
		}

		public void SaveAllData()
		{
			for (int i = 0; i < options.Length; i++)
			{
				options[i].Save();
			}
		}

		public void Game_ApplySettings(bool camX, bool camY, float camScensity, Vector2 camSXY, int language, int voice,
			bool subtitle, bool showHead, bool showThunder, bool camInertance)
		{
			Cam_XVerse.SetValue(camX);
			Cam_YVerse.SetValue(camY);
			Cam_Sensitivity.SetValue(camScensity);
			Cam_SensitivityXY.SetValue(camSXY);
			LanguageGame.SetValue(language);
			LanguageVoice.SetValue(voice);
			Subtitle.SetValue(subtitle);
			ShowHat.SetValue(showHead);
			ShowThunder.SetValue(showThunder);
			CamInertance.SetValue(camInertance);
		}

		public void Game_LoadSettings()
		{
			
		}

		public void Game_ReversSettings()
		{
			Cam_XVerse.SetValue(false);
			Cam_YVerse.SetValue(false);
			Cam_Sensitivity.SetValue(0f);
			Cam_SensitivityXY.SetValue(Vector2.one * 0.5f);
			// Game and voice language both start from the system language.
			var lanuguage = (int)GetSystemLanguage();
			LanguageGame.SetValue(lanuguage);
			LanguageVoice.SetValue(lanuguage);
			Subtitle.SetValue(true);
			ShowHat.SetValue(true);
			ShowThunder.SetValue(true);
			CamInertance.SetValue(false);
		}

		public Language GetSystemLanguage()
		{
			var lan = Application.systemLanguage.ToString();
			var Lans = lan.ToUpper();
			// The system language name is uppercased and searched for "CHINESE", so
			// ChineseSimplified and ChineseTraditional both give CHINESE; every other language
			// gives ENGLISH.
			if (Lans.Contains(Language.CHINESE.ToString()))
			{
				return Language.CHINESE;
			}
			else
			{
				return Language.ENGLISH;
			}
		}

		public void Graphic_ApplySettings(int graphicQuality, int antiAlising, int shadowQuality, int grassQuality, 
			int textureQuality, int resolution, bool fullScreen, bool motionBlur, bool verticalSync, bool fastestMode, bool frameLock)
		{
            Resolution.SetValue(resolution);
            GraphicQuality.SetValue(graphicQuality);
			AntiAlising.SetValue(antiAlising);
			ShadowQuality.SetValue(shadowQuality);
			GrassQuality.SetValue(grassQuality);
			TextureQuality.SetValue(textureQuality);
			FullScreen.SetValue(fullScreen);
			MotionBlur.SetValue(motionBlur);
			VerticalSync.SetValue(verticalSync);
			FastestMode.SetValue(fastestMode);
			FrameLock.SetValue(frameLock);
			
		}

		public List<Resolution> Resolutions
		{
			get
			{
				if (resolutions == null)
				{
                    resolutions = new List<Resolution>(Screen.resolutions);
                    // Sorted by pixel count, largest first, so 2560x1440 comes before 1920x1080;
                    // the list is built once and then reused.
                    resolutions.Sort((Resolution a, Resolution b) => { return (b.width * b.height) - (a.width * a.height); });
				}
				return resolutions;
			}
		}

		public void Graphic_LoadSettings()
		{
            // The saved index is clamped to the list, so a display reporting fewer modes than when
            // it was saved still gets a valid entry.
            int resolution = Mathf.Clamp((int)Resolution, 0, Resolutions.Count - 1);
            
			Resolution res = Resolutions[resolution];
            Screen.SetResolution(res.width, res.height, (bool)FullScreen, res.refreshRate);

			// Values above 7 fall back to level 4; otherwise the saved value is used directly as
			// the Unity quality level.
			if ((int)GraphicQuality > 7)
			{
				QualitySettings.SetQualityLevel(4);
			}
			else
			{
				QualitySettings.SetQualityLevel((int)GraphicQuality);
			}
			// Only at level 7 do the separate anti-aliasing, texture and shadow options apply;
			// lower levels keep their preset values.
			if (QualitySettings.GetQualityLevel() == 7)
			{
				// AntiAlising holds a power of two: 1 becomes 2, 2 becomes 4.
				QualitySettings.antiAliasing = 1 << (int)AntiAlising;
				QualitySettings.masterTextureLimit = (int)TextureQuality;
				QualitySettings.shadowResolution = (ShadowResolution)(int)ShadowQuality;
			}
			Application.targetFrameRate = (bool)FrameLock ? LockFrame : -1;
			QualitySettings.vSyncCount = (bool)VerticalSync ? 1: 0;
		}

		public void Graphic_ReversSettings()
		{
			int resolutionIndex = 0;

			// Since the list runs largest first, this picks the largest mode within 1920x1080; if
			// none fits, index 0, the largest, stays.
			for (int i = 0; i < Resolutions.Count; ++i)
			{
				var resolution = Resolutions[i];
				if (resolution.width <= 1920 && resolution.height <= 1080)
				{
					resolutionIndex = i;
					break;
				}
			}
			resolutionIndex = Mathf.Clamp(resolutionIndex, 0, Resolutions.Count-1);
            var res = Resolutions[resolutionIndex];

			// The default is applied to the screen right away in full screen, before
			// Graphic_LoadSettings runs.
			Screen.SetResolution(res.width, res.height, true);

			Resolution.SetValue(resolutionIndex);
			GraphicQuality.SetValue(5);
			AntiAlising.SetValue(1);
			ShadowQuality.SetValue(3);
			GrassQuality.SetValue(5);
			TextureQuality.SetValue(0);
			
			FullScreen.SetValue(true);
			MotionBlur.SetValue(true);
			VerticalSync.SetValue(true);
			FastestMode.SetValue(false);
			FrameLock.SetValue(true);

			SaveAllData();
		}

		public void Graphic_ApplyFastestMode(bool isFast)
		{
			FastestMode.SetValue(isFast);
		    if(isFast)
            {
                QualitySettings.shadowDistance = 5;
		        CccLod.DistanceBias = FastestGraphicSetting.CustomLodDistanceBias;
		        CccLod.LevelBias = FastestGraphicSetting.CustomLodLevelBias;
            }else{

                // The level is scaled to 0..1 over levels 0 to 6 and stretched by 1.32, and
                // Mathf.Lerp clamps t to 1: level 3 gives t 0.66 and 5 + 395 × 0.66 ≈ 265.7, while
                // level 5 and up reach 400.
                float percent = Mathf.Clamp01(QualitySettings.GetQualityLevel() / 6f)*1.32f;

                float shadowDistance = Mathf.Lerp(5, FastestGraphicSetting.NormalShadowDistance, percent);

                QualitySettings.shadowDistance = shadowDistance;
                
                CccLod.DistanceBias = 1;
                var level = QualitySettings.GetQualityLevel();
                // Level 1 gets LOD level bias 2, level 2 gets 1, and every other level, 0
                // included, gets 0.
                if (level == 1)
                {
                    CccLod.LevelBias = 2;
                }
                else if (level == 2)
                {
                    CccLod.LevelBias = 1;
                }
                else
                {
                    CccLod.LevelBias = 0;
                }
            }

			if (Graphic_FastestModeChange != null)
			{
				Graphic_FastestModeChange(isFast);
			}
		}

		public void Sound_ApplySettings(float mainVol, float musicVol, float fxVol, float envoVol, float voiceVol)
		{
			MainSoundVolume.SetValue(mainVol);
			MusicVolume.SetValue(musicVol);
			EffectVolume.SetValue(fxVol);
			EnvoVolume.SetValue(envoVol);
			VoiceVolume.SetValue(voiceVol);
		}


		public void Sound_LoadSettings()
		{
		}

		public void Sound_ReversSettings()
		{
			MainSoundVolume.SetValue(1f);
			MusicVolume.SetValue(0.5f);
			EffectVolume.SetValue(0.5f);
			EnvoVolume.SetValue(0.5f);
			VoiceVolume.SetValue(0.5f);
		}
        
		public float GetCameraFarclip(float farClip)
		{
			// In fastest mode the result is always 300, whatever is passed in.
			if (FastestMode){
				return FastestGraphicSetting.CamFarClip;
			}
			farClip = Mathf.Clamp(farClip, 0.32f, 3500f);
			int level = QualitySettings.GetQualityLevel();
            // Same scaling as the shadow distance but stretched by 1.25: with farClip 1000 at
            // level 3, t is 0.625 and the result is 550 + 450 × 0.625 = 831.25. Level 0 gives 550,
            // from level 5 t clamps to 1 and farClip itself comes back, and levels 1 and 2 are
            // replaced by 500 and 700.
            float percent = Mathf.Clamp01(QualitySettings.GetQualityLevel() / 6f)*1.25f;

			float shadowDistance = Mathf.Lerp(550, farClip, percent);
			if (level == 1)
			{
                shadowDistance = 500;
			}
			else if (level == 2)
			{
                shadowDistance = 700;
			}

			return shadowDistance;
		}
		#endregion

	}
	
}
