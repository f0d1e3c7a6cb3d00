using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan
{
    /// <summary>
    /// Runs actions later (after a delay, repeatedly, or once a condition holds) and coroutines
    /// for code that has no MonoBehaviour of its own. A hidden TaskRunnerBehaviour ticks it.
    /// </summary>
    public class TaskRunner : Singleton<TaskRunner>
    {
        public class TaskObj
        {
            internal Action action;
            internal Func<bool> condition;
            internal float left;
            internal float interval;
            internal bool repeat;
            internal bool realTime;
        }

        private List<TaskObj> tasks = new List<TaskObj>();
        private TaskRunnerBehaviour runner;

        private TaskRunnerBehaviour GetRunner()
        {
            if (runner == null)
            {
                runner = new GameObject("TaskRunner").AddComponent<TaskRunnerBehaviour>();
                UnityEngine.Object.DontDestroyOnLoad(runner.gameObject);
            }
            return runner;
        }

        /// <summary>
        /// Runs action after delay seconds of game time.
        /// </summary>
        public TaskObj RunTask(Action action, float delay)
        {
            return RunDelayTask(delay, false, action);
        }

        /// <summary>
        /// With realTime the delay ignores Time.timeScale.
        /// </summary>
        public TaskObj RunDelayTask(float delay, bool realTime, Action action)
        {
            return Add(new TaskObj { action = action, left = delay, realTime = realTime });
        }

        public TaskObj RunRepeatTask(float interval, bool realTime, Action action)
        {
            return Add(new TaskObj { action = action, left = interval, interval = interval, repeat = true, realTime = realTime });
        }

        /// <summary>
        /// Runs action once, in the first frame in which condition returns true.
        /// </summary>
        public TaskObj RunConditionTask(Func<bool> condition, Action action)
        {
            return Add(new TaskObj { action = action, condition = condition });
        }

        public void CancelTask(TaskObj task)
        {
            tasks.Remove(task);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return GetRunner().StartCoroutine(routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            GetRunner().StopCoroutine(routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            GetRunner().StopCoroutine(routine);
        }

        private TaskObj Add(TaskObj task)
        {
            tasks.Add(task);
            GetRunner();
            return task;
        }

        internal void Update()
        {
            // A task added by an action waits for the next frame.
            TaskObj[] current = tasks.ToArray();
            foreach (TaskObj task in current)
            {
                if (!tasks.Contains(task))
                    continue;
                if (task.condition != null)
                {
                    if (!task.condition())
                        continue;
                }
                else
                {
                    task.left -= task.realTime ? Time.unscaledDeltaTime : Time.deltaTime;
                    if (task.left > 0f)
                        continue;
                }

                if (task.repeat)
                    task.left += task.interval;
                else
                    tasks.Remove(task);
                task.action();
            }
        }
    }
}
