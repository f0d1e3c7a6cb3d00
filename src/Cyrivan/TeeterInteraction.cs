/*
 * Lets the player seesaw with the nearest other actor. When triggered while the seesaw is idle,
 * both actors are wrapped in TeeterActorAgent and handed to Teeter.Begin, with the player on the
 * left. Teeter's begin and end events switch the UI state, the interaction target and the camera
 * focus. While the seesaw runs, pressing Space resets the cycle time and releasing Escape ends the
 * ride.
 */
using Cyrivan.ActorNs;
using Cyrivan.DoodadNs;
using Cyrivan.ModuleNs;
using Cyrivan.TipsNs;
using Cyrivan.UISystemNs;
using UnityEngine;

namespace Cyrivan
{
    /// <summary>
    /// Adapts an Actor to ITeeterer by writing the seat or exit pose into the actor's game position
    /// and rotation. Begin needs no work.
    /// </summary>
    public class TeeterActorAgent : ITeeterer
    {
        Actor actor;

        public TeeterActorAgent(Actor actor)
        {
            this.actor = actor;
        }

        void ITeeterer.Begin()
        {
        }

        void ITeeterer.UpdatePosRot(Vector3 pos, Quaternion rot)
        {
            actor.gamePos = pos;
            actor.gameRot = rot;
        }

        void ITeeterer.End(Vector3 pos, Quaternion rot)
        {
            actor.gamePos = pos;
            actor.gameRot = rot;
        }
    }

    public class TeeterInteraction : InteractionBase
    {
        [SerializeField]
        Teeter teeter;

        /// <summary>
        /// Moves to an empty UI state, disables the target and focuses the camera. OnEnd undoes
        /// each step.
        /// </summary>
        void OnBegin()
        {
            UIStateMgr.Instance.ChangeStateByType(UIStateMgr.StateType.Empty, false, null);
            SetTargetEnable(false);
            EnterCameraFocus();
        }

        void OnEnd()
        {            
            SetTargetEnable(true);
            UIStateMgr.Instance.PopState(false);
            ExitCameraFocus();
        }

        protected override void OnTriggered()
        {
            if (!teeter.Working)
                Begin();
        }

        /// <summary>
        /// Without a teeter it logs and returns, so the event handlers are never attached.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            if (teeter == null)
            {
                Debug.LogError("no teeter.");
                return;
            }

            teeter.eventBegin += OnBegin;
            teeter.eventEnd += OnEnd;
        }

        void Update()
        {
            // Space acts on press and Escape on release.
            if (Input.GetKeyDown(KeyCode.Space) && teeter.Working)
                teeter.Reset();
            if (Input.GetKeyUp(KeyCode.Escape) && teeter.Working)
                teeter.End();
        }

        Actor FindNearestActor()
        {
            Actor ans = null;
            float sqrDis = float.MaxValue;
            Module<ActorMgr>.Self.Foreach(item =>
            {
                if (item != Module<Player>.Self.actor)
                {
                    float tmp = (item.gamePos - transform.position).sqrMagnitude;
                    if (tmp < sqrDis)
                    {
                        ans = item;
                        sqrDis = tmp;
                    }
                }
            });
            return ans;
        }

        void Begin()
        {
            // If no other actor exists, a tip is shown and nothing starts.
            Actor otherA = FindNearestActor();
            if (otherA == null)
            {
                Singleton<TipsMgr>.Instance.Send("找不到人玩跷跷板", TipsType.System);
                return;
            }
            TeeterActorAgent left = new TeeterActorAgent(Module<Player>.Self.actor);
            TeeterActorAgent right = new TeeterActorAgent(otherA);
            teeter.Begin(left, right);
        }
    }
}
