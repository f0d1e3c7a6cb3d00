using UnityEngine;

namespace Cyrivan
{
    /// <summary>
    /// TaskRunner's hold on the frame loop: ticks its tasks and runs its coroutines.
    /// </summary>
    public class TaskRunnerBehaviour : MonoBehaviour
    {
        void Update()
        {
            Singleton<TaskRunner>.Instance.Update();
        }
    }
}
