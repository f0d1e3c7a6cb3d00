/*
 * When the PlayerTargetMultiAction on the same object raises the interact action, asks UIStateMgr
 * to switch to the state type set in the inspector; every other action is ignored.
 */
using UnityEngine;

namespace Cyrivan
{
    public class UIStateChangePlayerInteract : MonoBehaviour
    {
        [SerializeField]
        Cyrivan.UISystemNs.UIStateMgr.StateType type;

        void Awake()
        {
            var path = GetComponent<PlayerTargetMultiAction>();
            // Without that component the listener is never attached and nothing happens.
            if (path != null)
            {
                path.TriggerEvent += EventListener;
            }
        }

        void EventListener(Cyrivan.InputSolutionNs.ActionType action)
        {
            switch (action)
            {
                case Cyrivan.InputSolutionNs.ActionType.ActionInteract:
                    Cyrivan.UISystemNs.UIStateMgr.Instance.ChangeStateByType(type);
                    break;
            }
        }
    }
}
