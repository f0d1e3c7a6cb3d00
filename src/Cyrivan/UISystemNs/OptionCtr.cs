/*
 * Mirrors OptionsMgr in serialized sliders and toggles. Show copies every setting in when the
 * panel starts, and Apply reads them back into the game, graphics and sound apply calls. Enum
 * settings travel as slider values, cast to int in both directions. InForce is the shared ending
 * of Apply and Revert: it reloads graphics, applies fastest mode, announces the volume and saves.
 * The panel holds no settings of its own; OptionsMgr holds them all.
 */
using System;
using Cyrivan.OptionNs;
using UnityEngine;
using UnityEngine.UI;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The options panel: the settings OptionsMgr keeps (game, graphics, sound) as they stand.
    /// Apply hands them to OptionsMgr, puts the graphics and volumes in force and saves them;
    /// Revert does so with every default. In game the language cannot be changed. Cancel closes it.
    /// </summary>
    public class OptionCtr : MonoBehaviour
    {
        /// <summary>
        /// The group that holds both language sliders, hidden by DisableLanguage.
        /// </summary>
        [SerializeField]
        GameObject language;
        [SerializeField]
        Slider gameLanguage;
        [SerializeField]
        Slider voiceLanguage;

        [SerializeField]
        Toggle camXInvert;
        [SerializeField]
        Toggle camYInvert;
        [SerializeField]
        Slider camSensitivity;
        [SerializeField]
        Slider camSensitivityX;
        [SerializeField]
        Slider camSensitivityY;
        [SerializeField]
        Toggle subtitle;
        [SerializeField]
        Toggle showHead;
        [SerializeField]
        Toggle showThunder;
        [SerializeField]
        Toggle camInertance;

        [SerializeField]
        Slider graphicQuality;
        [SerializeField]
        Slider antiAlising;
        [SerializeField]
        Slider shadowQuality;
        [SerializeField]
        Slider grassQuality;
        [SerializeField]
        Slider textureQuality;
        /// <summary>
        /// Its value indexes options.Resolutions, so Show sets its range from that list.
        /// </summary>
        [SerializeField]
        Slider resolution;
        [SerializeField]
        Toggle fullScreen;
        [SerializeField]
        Toggle motionBlur;
        [SerializeField]
        Toggle verticalSync;
        [SerializeField]
        Toggle fastestMode;
        [SerializeField]
        Toggle frameLock;

        [SerializeField]
        Slider mainVolume;
        [SerializeField]
        Slider musicVolume;
        [SerializeField]
        Slider effectVolume;
        [SerializeField]
        Slider envoVolume;
        [SerializeField]
        Slider voiceVolume;

        /// <summary>
        /// Raised by Cancel after the panel is marked for destruction.
        /// </summary>
        public event Action cancelCallBack;

        void Start()
        {
            Show();
        }

        void Show()
        {
            // Read from the Self instance each time, so the panel shows OptionsMgr's current
            // state.
            OptionsMgr options = Singleton<OptionsMgr>.Self;
            gameLanguage.value = (int)options.LanguageGame;
            voiceLanguage.value = (int)options.LanguageVoice;
            camXInvert.isOn = options.Cam_XVerse;
            camYInvert.isOn = options.Cam_YVerse;
            camSensitivity.value = options.Cam_Sensitivity;
            Vector2 sensitivityXY = options.Cam_SensitivityXY;
            camSensitivityX.value = sensitivityXY.x;
            camSensitivityY.value = sensitivityXY.y;
            subtitle.isOn = options.Subtitle;
            showHead.isOn = options.ShowHat;
            showThunder.isOn = options.ShowThunder;
            camInertance.isOn = options.CamInertance;

            graphicQuality.value = (int)options.GraphicQuality;
            antiAlising.value = (int)options.AntiAlising;
            shadowQuality.value = (int)options.ShadowQuality;
            grassQuality.value = (int)options.GrassQuality;
            textureQuality.value = (int)options.TextureQuality;
            // maxValue is set before value, since a Slider clamps value to its current range; with
            // 5 resolutions the range is 0..4.
            resolution.maxValue = options.Resolutions.Count - 1;
            resolution.value = (int)options.Resolution;
            fullScreen.isOn = options.FullScreen;
            motionBlur.isOn = options.MotionBlur;
            verticalSync.isOn = options.VerticalSync;
            fastestMode.isOn = options.FastestMode;
            frameLock.isOn = options.FrameLock;

            mainVolume.value = options.MainSoundVolume;
            musicVolume.value = options.MusicVolume;
            effectVolume.value = options.EffectVolume;
            envoVolume.value = options.EnvoVolume;
            voiceVolume.value = options.VoiceVolume;
        }

        public void DisableLanguage()
        {
            // Hides the whole language group; the sliders' values still pass through Apply
            // unchanged.
            language.SetActive(false);
        }

        public void Apply()
        {
            OptionsMgr options = Singleton<OptionsMgr>.Self;
            // Arguments follow the apply method's order, which differs from Show's; slider floats
            // are cast to int, which truncates them.
            options.Game_ApplySettings(camXInvert.isOn, camYInvert.isOn, camSensitivity.value, new Vector2(camSensitivityX.value, camSensitivityY.value),
                (int)gameLanguage.value, (int)voiceLanguage.value, subtitle.isOn, showHead.isOn, showThunder.isOn, camInertance.isOn);
            // The resolution index passed here points into the same Resolutions list that Show
            // sized the slider from.
            options.Graphic_ApplySettings((int)graphicQuality.value, (int)antiAlising.value, (int)shadowQuality.value, (int)grassQuality.value,
                (int)textureQuality.value, (int)resolution.value, fullScreen.isOn, motionBlur.isOn, verticalSync.isOn, fastestMode.isOn, frameLock.isOn);
            options.Sound_ApplySettings(mainVolume.value, musicVolume.value, effectVolume.value, envoVolume.value, voiceVolume.value);
            InForce(options);
        }

        public void Revert()
        {
            OptionsMgr options = Singleton<OptionsMgr>.Self;
            options.Game_ReversSettings();
            options.Graphic_ReversSettings();
            options.Sound_ReversSettings();
            InForce(options);
            // Show runs after the defaults are restored, so the controls display them.
            Show();
        }

        void InForce(OptionsMgr options)
        {
            // Runs after the apply or revert calls, so it puts in force and saves the values just
            // set.
            options.Graphic_LoadSettings();
            options.Graphic_ApplyFastestMode(options.FastestMode);
            // OnVolumeChange is a delegate that may have no listeners.
            if (options.OnVolumeChange != null)
            {
                options.OnVolumeChange();
            }
            options.SaveAllData();
        }

        public void Cancel()
        {
            // Unity destroys the object at the end of the frame, so listeners of cancelCallBack
            // still find the panel alive.
            Destroy(gameObject);
            if (cancelCallBack != null)
            {
                cancelCallBack();
            }
        }
    }
}
