using System;
using Cyrivan;
using Cyrivan.MessageSystem;
using UnityEngine;

namespace CutScene
{
    /// <summary>
    /// Plays the game's cutscenes by name, one at a time: a new Play or a Stop ends the one that
    /// plays. No cutscene content ships with this build, so a cutscene ends in the frame after it
    /// starts. Its start and end go out as the messages "CutSceneStart" and "CutSceneEnd" (with
    /// the name) and its end as OnEndEvent; OnStartEvent carries the events a cutscene raises on
    /// its way (none here). Its last frame, or a skip, tells those who wait for it with
    /// "OnCutSceneSkip" and its name; they stop it.
    /// </summary>
    public class CutSceneMngr : Singleton<CutSceneMngr>
    {
        public event Action<string> OnStartEvent;
        public event Action<string> OnEndEvent;

        private TaskRunner.TaskObj mEndTask;

        private string mCurrent;

        public void Play(string name)
        {
            Stop();
            mCurrent = name;
            Debug.Log("cutscene " + name);
            MessageManager.Instance.Dispatch("CutSceneStart", new object[] { name });
            mEndTask = Singleton<TaskRunner>.Instance.RunDelayTask(0f, false, () =>
            {
                Stop();
                MessageManager.Instance.Dispatch("OnCutSceneSkip", new object[] { name });
            });
        }

        /// <summary>
        /// Skips the cutscene that plays: it runs no further, and those who wait for it hear
        /// "OnCutSceneSkip" with its name (an empty name when none plays).
        /// </summary>
        public void Skip()
        {
            if (mEndTask != null)
            {
                Singleton<TaskRunner>.Instance.CancelTask(mEndTask);
                mEndTask = null;
            }
            MessageManager.Instance.Dispatch("OnCutSceneSkip", new object[] { mCurrent ?? string.Empty });
        }

        public void Stop()
        {
            if (mCurrent == null)
            {
                return;
            }
            string name = mCurrent;
            mCurrent = null;
            if (mEndTask != null)
            {
                Singleton<TaskRunner>.Instance.CancelTask(mEndTask);
                mEndTask = null;
            }
            MessageManager.Instance.Dispatch("CutSceneEnd", new object[] { name });
            if (OnEndEvent != null)
            {
                OnEndEvent(name);
            }
        }
    }
}
