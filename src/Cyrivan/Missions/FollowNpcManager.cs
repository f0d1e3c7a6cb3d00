/*
 * Runs an escort in which an NPC walks toward a target only while the player stays close to it.
 * StartFollowNpc saves the destination and parents three sphere triggers to the NPC. Entering the
 * first starts the walk. Leaving the second makes a walking NPC stop and call the player over.
 * Leaving the third opens a conversation that can pull the player back. NpcAreaTrigger reports
 * player entry and exit through EnterTrigger and ExitTrigger, which use the shared npcActor and
 * destination fields. EndFollowNpc sends the NPC on to the target and tears the triggers down, as
 * OnTerminate also does.
 */
using System;
using System.IO;
using UnityEngine;

using Cyrivan.ActorNs;
using Cyrivan.ModuleNs;
using Cyrivan.Conversations;
using RensaTia;
using Cyrivan.ACT;
using Cyrivan.ScenarioNs;
using Cyrivan.GameFlagNs;

namespace Cyrivan.Missions
{
    public class FollowNpcManager : ListScenarioObjectArchivableModule<FollowNpcManager, NpcAreaTrigger>
    {
        /// <summary>
        /// Set by StartFollowNpc. EnterTrigger dereferences it without a null check, so trigger
        /// callbacks rely on a follow having been started.
        /// </summary>
        private Actor  npcActor;
        /// <summary>
        /// Destination, scene and mode are passed unchanged to StoryHelper.NpcMoveTo each time the
        /// NPC is set walking again.
        /// </summary>
        private Vector3 targetPos;
        private string targetScene;
        private int moveMode;

        /// <summary>
        /// t0 starts the walk on entry, t1 makes the NPC wait and call on exit, and t2 asks the
        /// player to come back on exit. All are null when no follow is active.
        /// </summary>
        private NpcAreaTrigger t0;
        private NpcAreaTrigger t1;
        private NpcAreaTrigger t2;


        public void StartFollowNpc(Actor actor, Vector3 targetPos, string targetScene, int moveMode, float radius0 , float radius1, float radius2)
        {
            npcActor = actor;
            this.targetPos = targetPos;
            this.targetScene = targetScene;
            this.moveMode = moveMode;

			// Each trigger is added to the inherited list under the NPC's scenario name.
			string scenarioName = Module<ActorMgr>.Self.GetScenarioName (actor);

            t0 = new GameObject("0_EnterStartMoveTrigger").AddComponent<NpcAreaTrigger>();
            // Parenting to the NPC at local zero keeps the sphere centred on the NPC while it
            // walks, and lets InitTrigger find the Actor in its parents.
            t0.gameObject.transform.parent = npcActor.gameObject.transform;
            t0.gameObject.transform.localPosition = Vector3.zero;
            t0.InitTrigger(NpcAreaTriggerType.EnterStartMove, radius0);

			Add (t0, scenarioName, false);

            t1 = new GameObject("1_ExitStopMoveTrigger").AddComponent<NpcAreaTrigger>();
            t1.gameObject.transform.parent = npcActor.gameObject.transform;
            t1.gameObject.transform.localPosition = Vector3.zero;
            t1.InitTrigger(NpcAreaTriggerType.ExitStopMove, radius1);

			Add (t1, scenarioName, false);

            t2 = new GameObject("2_ExitStopPlayerTrigger").AddComponent<NpcAreaTrigger>();
            t2.gameObject.transform.parent = npcActor.gameObject.transform;
            t2.gameObject.transform.localPosition = Vector3.zero;
            t2.InitTrigger(NpcAreaTriggerType.ExitStopPlayer, radius2);

			Add (t2, scenarioName, false);

            // The starting state comes from the current distance. For example, with radius1 = 5
            // and radius2 = 10, a player 3 away starts the walk, 7 away makes the NPC wait and
            // call, and 12 away starts the come-back conversation. Only radius1 and radius2 are
            // compared here; radius0 only sizes t0.
            float dis = Vector3.Distance(Module<Player>.Self.GamePos,npcActor.gamePos);
            if (dis < radius1)
            {
                // The queue is cleared first so pending actions do not run ahead of the walk.
                npcActor.ClearActionQueue();
                StoryHelper.NpcMoveTo(npcActor, targetPos, targetScene, moveMode);
            }
            else if (dis < radius2)
            {
                t1.TalkCloser();
            }
            else
            {
                t2.MakePlayerBackToTrigger();
            }
        }

        public void EndFollowNpc()
        {
            Debug.Log("EndFollowNpc!");
            // Closes conversation slot 0, the slot MakePlayerBackToTrigger opens.
            Module<ConversationManager>.Self.StopMesssageConversation(0);
            // An NPC already walking is left alone; otherwise it is sent to the target so it still
            // arrives after the escort ends.
            if (npcActor != null && !(npcActor.IsActionRunning(ACType.Move)))
            {
                npcActor.ClearActionQueue();
                StoryHelper.NpcMoveTo(npcActor, targetPos, targetScene, moveMode);
            }
            ClearTrigger();
        }

        /// <summary>
        /// Each present trigger is deactivated, removed from the list, then destroyed. Nulling the
        /// fields makes a second call, such as EndFollowNpc followed by OnTerminate, do nothing.
        /// </summary>
        private void ClearTrigger()
        {
            if (t0 != null)
            {
                t0.gameObject.SetActive(false);
				Remove(t0);
                t0.DestroyNpcAreaTrigger();
                t0 = null;
            }
            if (t1 != null)
            {
                t1.gameObject.SetActive(false);
				Remove(t1);
                t1.DestroyNpcAreaTrigger();
                t1 = null;
            }
            if (t2 != null)
            {
                t2.gameObject.SetActive(false);
				Remove(t2);
                t2.DestroyNpcAreaTrigger();
                t2 = null;
            }
        }

        public void EnterTrigger(NpcAreaTrigger trigger)
        {
            // Any entry into the start sphere stops t1's calling coroutine, even when the NPC is
            // already walking.
            if ((trigger.Type == NpcAreaTriggerType.EnterStartMove) && t1 != null)
            {
                t1.EndTalkCloser();
            }

            if (npcActor.IsActionRunning(ACType.Move))
            {
                return;
            }

            if  (trigger.Type == NpcAreaTriggerType.EnterStartMove)
            {
                npcActor.ClearActionQueue();
                StoryHelper.NpcMoveTo(npcActor, targetPos, targetScene, moveMode);
            }
        }
        public void ExitTrigger(NpcAreaTrigger trigger)
        {
            // The NPC only stops to call the player if it was walking when the player left the
            // middle sphere.
            if ((trigger.Type == NpcAreaTriggerType.ExitStopMove) && (t1 != null) && npcActor.IsActionRunning(ACType.Move))
            {
                trigger.TalkCloser();
            }
            // Leaving the outer sphere starts the come-back conversation on that trigger.
            if ((trigger.Type == NpcAreaTriggerType.ExitStopPlayer) && t2 != null)
            {
                trigger.MakePlayerBackToTrigger();
            }
        }

        /// <summary>
        /// Callback handed to the come-back conversation. It routes the click to t2, which walks
        /// the player back.
        /// </summary>
        public void MakePlayerBacktotrigger(int index = -1)
        {
            if (t2 != null)
            {
                t2.MakePlayerBackToTriggerOnClick(index);
            }
        }

        #region IModule

        protected override void OnInit ()
        {
            base.OnInit ();
        }

        /// <summary>
        /// Triggers are torn down with the module so none outlive it.
        /// </summary>
        protected override void OnTerminate ()
        {
            base.OnTerminate ();

            ClearTrigger();
        }

        #endregion

        #region ScenarioModule
        protected override NpcAreaTrigger DeserializeItem (BinaryReader r)
        {
            return null;
        }

        protected override void DestroyItem (NpcAreaTrigger item)
        {
        }

        protected override void SerializeItem (NpcAreaTrigger item, BinaryWriter w)
        {

        }

        #endregion
    }
}
