using System;
using Cyrivan.MessageSystem;
using Fenbemex;
using TMPro;
using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The black mask the player wakes up behind. "WakeUpScreen" (the action to run when it is
    /// done, the wake-up time) shows it with the time for showTime real seconds, then hides it and
    /// runs the action.
    /// </summary>
    public class WakeUpMask : MonoBehaviour
    {
        [SerializeField]
        GameObject mask;
        [SerializeField]
        TextMeshProUGUI time;
        [SerializeField]
        float showTime = 2f;

        public bool HasWakeUpMask
        {
            get { return mask.activeInHierarchy; }
        }

        void Awake()
        {
            MessageManager.Instance.Subscribe("WakeUpScreen", Show);
        }

        void OnDestroy()
        {
            MessageManager.Instance.Unsubscribe("WakeUpScreen", Show);
        }

        void Show(object[] args)
        {
            Action finished = (Action)args[0];
            time.text = ((GameDateTime)args[1]).ToString();
            mask.SetActive(true);
            Singleton<TaskRunner>.Instance.RunDelayTask(showTime, true, () =>
            {
                mask.SetActive(false);
                finished();
            });
        }
    }
}
