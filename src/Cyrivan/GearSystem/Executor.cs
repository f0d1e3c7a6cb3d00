using System;
using UnityEngine;

namespace Cyrivan.GearSystem
{
    /// <summary>
    /// The receiving end of a gear (a door, a camera close-up): triggers run it, and it raises
    /// OnExecute for the components that do the work.
    /// </summary>
    public class Executor : MonoBehaviour
    {
        public event Action OnExecute;

        public void Execute()
        {
            if (OnExecute != null)
            {
                OnExecute();
            }
        }
    }
}
