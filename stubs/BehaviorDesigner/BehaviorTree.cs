// Stand-in for Behavior Designer's BehaviorTree (BehaviorDesigner.Runtime): keeps its external
// tree, its variables and whether it runs; it has no tasks to run or send events to.
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public class BehaviorTree : MonoBehaviour
    {
        public bool StartWhenEnabled = true;
        public bool RestartWhenComplete;

        private readonly SharedVariables variables = new SharedVariables();
        private ExternalBehavior externalBehavior;
        private bool running;
        private bool paused;

        /// <summary>
        /// Assigning a tree takes over the variables it declares.
        /// </summary>
        public ExternalBehavior ExternalBehavior
        {
            get { return externalBehavior; }
            set
            {
                externalBehavior = value;
                if (value != null)
                    variables.AddRange(value.variables);
            }
        }

        void OnEnable()
        {
            if (StartWhenEnabled || paused)
                EnableBehavior();
        }

        public void EnableBehavior()
        {
            running = true;
            paused = false;
        }

        /// <summary>
        /// Stops the tree; paused, it carries on when enabled again.
        /// </summary>
        public void DisableBehavior(bool pause = false)
        {
            running = false;
            paused = pause;
        }

        /// <summary>
        /// Sends an event to the tree's tasks; the stand-in has no tasks to receive it.
        /// </summary>
        public void SendEvent(string name)
        {
        }

        public void SendEvent<T>(string name, T arg1)
        {
        }

        public void SendEvent<T, U>(string name, T arg1, U arg2)
        {
        }

        public void SendEvent<T, U, V>(string name, T arg1, U arg2, V arg3)
        {
        }

        public SharedVariable GetVariable(string name)
        {
            return variables.Get(name);
        }

        public void SetVariableValue(string name, object value)
        {
            variables.Set(name, value);
        }
    }
}
