/*
 * Starts AudioPlayer when the module loads and forwards every sound call to AudioPlayer.Self. It
 * also keeps each voice source played with an end action and, on each update, fires and drops the
 * pairs whose source has stopped playing.
 */
using System;
using System.Collections.Generic;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan.AudioNs
{
    /// <summary>
    /// The game's sound as a module: puts up the audio system (AudioPlayer) when it loads and hands
    /// every call to it. A voice played with an end action gets it once its source stops.
    /// </summary>
    public class AudioModule : UpdatableModule<AudioModule>
    {
        /// <summary>
        /// Pairs of a voice source and the action to run once it stops.
        /// </summary>
        List<KeyValuePair<AudioSource, Action>> voiceEnds = new List<KeyValuePair<AudioSource, Action>>();

        protected override void OnLoad()
        {
            base.OnLoad();
            // Must run before any call below, since each one goes through AudioPlayer.Self.
            AudioPlayer.Init();
        }

        protected override void Update()
        {
            // Walks backwards so RemoveAt does not skip entries. The pair is removed before end()
            // runs, so an end action that plays another voice only appends behind the index.
            for (int i = voiceEnds.Count - 1; i >= 0; i--)
            {
                // isPlaying is also false for a paused source, so pausing or stopping a voice
                // fires its end action on the next update.
                if (!voiceEnds[i].Key.isPlaying)
                {
                    Action end = voiceEnds[i].Value;
                    voiceEnds.RemoveAt(i);
                    end();
                }
            }
        }

        public void PlayBGM(int id)
        {
            AudioPlayer.Self.PlayBGM(id);
        }

        public void PauseBGM()
        {
            AudioPlayer.Self.PauseBGM();
        }

        public void ResumeBGM()
        {
            AudioPlayer.Self.ResumeBGM();
        }

        public void PlayPrecedenceBGM(int id)
        {
            AudioPlayer.Self.PlayPrecedenceBGM(id);
        }

        public void StopPrecedenceBGM()
        {
            AudioPlayer.Self.StopPrecedenceBGM();
        }

        public void PlayEffect2D(int id, bool cache = false)
        {
            AudioPlayer.Self.PlayEffect2D(id, cache);
        }

        public void PlayEffect3D(int id, Vector3 pos, bool loop = false, int hashCode = 0)
        {
            AudioPlayer.Self.PlayEffect3D(id, pos, loop, hashCode);
        }

        public AudioClip PlayEffect3DOneShot(int id, Vector3 pos)
        {
            return AudioPlayer.Self.PlayEffect3DOneShot(id, pos);
        }

        public void StopEffect3D(int id, Vector3 pos, int hashCode = 0)
        {
            AudioPlayer.Self.StopEffect3D(id, pos, hashCode);
        }

        public AudioSource PlayVoice(int id, Action onEnd)
        {
            AudioSource audio = AudioPlayer.Self.PlayVoice(id);
            // With no source or no end action, nothing is tracked and onEnd is never called.
            if (audio != null && onEnd != null)
            {
                voiceEnds.Add(new KeyValuePair<AudioSource, Action>(audio, onEnd));
            }
            return audio;
        }

        public void StopVoice(AudioSource audio)
        {
            AudioPlayer.Self.StopVoice(audio);
        }

        public void PauseAllAudio()
        {
            AudioPlayer.Self.PauseAll();
        }

        public void ResumeAllAudio()
        {
            AudioPlayer.Self.ResumeAll();
        }
    }
}
