// Stand-in for Unity's UnityEngine.Events: UnityEvent and UnityEvent<T0> keep their runtime
// listeners and call them in the order added on Invoke, as Unity does.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [System.Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            calls.Add(call);
        }

        public void RemoveAllListeners()
        {
            calls.Clear();
        }

        public void Invoke()
        {
            foreach (var call in calls.ToArray())
            {
                call();
            }
        }
    }

    [System.Serializable]
    public abstract class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            calls.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (var call in calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}
