using System;
using UnityEngine;

namespace Cyrivan.FarmNs
{
    /// <summary>
    /// The scene object of the farm building state: the state enables it, enters a mode and
    /// hands it what to call when the building ends or is cancelled. Esc cancels.
    /// </summary>
    public class FarmBuildingModeCtr : MonoBehaviour
    {
        Action onEnd;
        Action onCancel;

        public int Mode { get; private set; }

        public void EnterMode(int mode)
        {
            Mode = mode;
        }

        public void SetCb(Action onEnd, Action onCancel)
        {
            this.onEnd = onEnd;
            this.onCancel = onCancel;
        }

        /// <summary>
        /// Leaves building mode as cancelled.
        /// </summary>
        public void CancelAction()
        {
            if (onCancel != null)
                onCancel();
        }
    }
}
