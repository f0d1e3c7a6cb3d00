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
    /// its way (none here).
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
            mEndTask = Singleton<TaskRunner>.Instance.RunDelayTask(0f, false, Stop);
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
