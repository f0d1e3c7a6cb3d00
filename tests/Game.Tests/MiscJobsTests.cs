using System;
using System.Linq;
using Cyrivan;
using Cyrivan.AudioNs;
using Cyrivan.ModuleNs;
using Cyrivan.OptionNs;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Sound, the dev test behaviours, InControl's examples, duels and dungeon rooms.
    public class MiscJobsTests
    {
        static void Frames(float seconds)
        {
            for (float t = 0f; t < seconds; t += 0.1f)
            {
                EngineLoop.Tick(0.1f);
            }
        }

        // The audio system's source under that name (an effect's source is named after its sound).
        static AudioSource Source(string name)
        {
            return AudioPlayer.Self.GetComponentsInChildren<AudioSource>().First(a => a.gameObject.name == name);
        }

        [Fact]
        public void MusicAndEffectsPlayThroughTheAudioModuleAtTheVolumesOfTheOptions()
        {
            using (new StartedGame())
            {
                EngineLoop.Tick(0.1f);
                AudioModule audio = Module<AudioModule>.Self;
                audio.PlayBGM(AudioConfig.Bgm.Bgm012001);
                audio.PlayEffect2D(AudioConfig.EffectUI.OpenP);
                audio.PlayEffect3D(AudioConfig.EffectUI.SwitchP, new Vector3(1, 2, 3));
                Frames(3f);
                AudioSource bgm = Source("Bgm");
                Assert.Equal("Start", bgm.clip.name);
                Assert.True(bgm.isPlaying);
                Assert.Equal(0.5f, bgm.volume, 3);
                Assert.Equal("Open", Source("1").clip.name);
                Assert.Equal(0.5f, Source("1").volume, 3);
                AudioSource effect3D = Source("65-0");
                Assert.Equal("Switch", effect3D.clip.name);
                Assert.Equal(new Vector3(1, 2, 3), effect3D.transform.position);

                OptionsMgr.Instance.Sound_ApplySettings(0.5f, 0.8f, 0.6f, 0.4f, 1f);
                OptionsMgr.Instance.OnVolumeChange();
                Assert.Equal(0.4f, bgm.volume, 3);
                Assert.Equal(0.3f, Source("1").volume, 3);
                Assert.Equal(0.2f, effect3D.volume, 3);
                Assert.Equal(0.5f, AudioPlayer.Self.transform.Find("Voice").GetComponentInChildren<AudioSource>().volume, 3);
                OptionsMgr.Instance.Sound_ReversSettings();
            }
        }

        [Fact]
        public void ABattleTrackGivesWayToTheLastOrdinaryTrackAndA3DEffectStopsOnlyAtItsPlace()
        {
            using (new StartedGame())
            {
                EngineLoop.Tick(0.1f);
                AudioModule audio = Module<AudioModule>.Self;
                AudioSource bgm = Source("Bgm");
                audio.PlayBGM(AudioConfig.Bgm.Bgm012001);
                Frames(3f);
                audio.PlayPrecedenceBGM(AudioConfig.EffectBgm.Cdm130003);
                Frames(3f);
                Assert.Equal("PK", bgm.clip.name);
                audio.StopPrecedenceBGM();
                Frames(3f);
                Assert.Equal("Start", bgm.clip.name);

                audio.PlayEffect3D(AudioConfig.EffectUI.SwitchP, Vector3.one, true);
                EngineLoop.Tick(0.1f);
                AudioSource effect = Source("65-0");
                audio.StopEffect3D(AudioConfig.EffectUI.SwitchP, Vector3.zero);
                Assert.True(effect.isPlaying);
                audio.StopEffect3D(AudioConfig.EffectUI.SwitchP, Vector3.one);
                Assert.False(effect.isPlaying);
                Assert.Null(effect.clip);
            }
        }
    }
}
