/*
 * A sphere trigger parented to an escorted NPC, which reports the player's entry and exit to
 * FollowNpcManager and carries out the NPC's reactions. InitTrigger must run first: it finds the
 * owning Actor and adds the SphereCollider whose radius and events the other methods use.
 * TalkCloser starts a coroutine that turns the NPC to the player and repeats a speech bubble until
 * EndTalkCloser. MakePlayerBackToTrigger opens a conversation whose callback, through
 * FollowNpcManager, starts a coroutine that walks the player back inside the sphere under a
 * cut-scene flag.
 */
using System;
using System.Collections;
using UnityEngine;

using Cyrivan.ActorNs;
using Cyrivan.ModuleNs;
using Cyrivan.Conversations;
using Cyrivan.ACT;
using Cyrivan.ScenarioNs;
using Cyrivan.GameFlagNs;

namespace Cyrivan.Missions
{
    public class NpcAreaTrigger : MonoBehaviour, IScenarioObject
    {
        Actor actor;
        NpcAreaTriggerType m_Type;
        SphereCollider co;
        /// <summary>
        /// Frame counter for the start trigger's periodic distance check in Update.
        /// </summary>
        int counter = 0;

        public NpcAreaTriggerType Type { get { return m_Type; } }

        /// <summary>
        /// True while BackToTrigger runs, so DestroyNpcAreaTrigger knows to lift the cut-scene
        /// flag.
        /// </summary>
        private bool InBackTrigger = false;
        /// <summary>
        /// True when no calling coroutine is active. The coroutine checks it after each wait and
        /// stops once it is set.
        /// </summary>
        private bool stopTalk = true;
        private Coroutine talkCoroutine;
        /// <summary>
        /// The same object is used to add and to remove the CutScene flag.
        /// </summary>
        private BoolTrue backToTriggerLocker = new BoolTrue();

        public void InitTrigger(NpcAreaTriggerType type, float radius)
        {
            m_Type = type;
            // The Actor is taken from the parent chain, so the trigger must already be parented to
            // the NPC.
            actor = gameObject.GetComponentInParent<Actor>();
            co = gameObject.AddComponent<SphereCollider>();
            co.radius = radius;
            co.isTrigger = true;
        }

        #region trigger
        public void OnTriggerEnter(Collider other)
        {
            Debug.Log("Actor Enter NpcAreaTrigger!" + m_Type + "   " + other.name);
            // Only the player's actor counts; every other collider is ignored.
            Actor actor = other.GetComponent<Actor>();
            if (actor == Module<Player>.Self.actor)
            {
                Debug.Log("It is Player Enter NpcAreaTrigger And Triggerd it:" + m_Type);
                Module<FollowNpcManager>.Self.EnterTrigger(this);
            }
        }

        public void OnTriggerExit(Collider other)
        {
            Debug.Log("Actor Exit NpcAreaTrigger!" + m_Type + "   " + other.name);
            Actor actor = other.GetComponent<Actor>();
            if (actor == Module<Player>.Self.actor)
            {
                Debug.Log("It is Player Exit NpcAreaTrigger And Triggerd it:" + m_Type);
                Module<FollowNpcManager>.Self.ExitTrigger(this);
            }
        }

        public void DestroyNpcAreaTrigger()
        {
             if (InBackTrigger)
             {
                 StopCoroutine(BackToTrigger());
                 Singleton<GameFlag>.Instance.Remove(Flag.CutScene, backToTriggerLocker);
                 InBackTrigger = false;
             }
             Destroy(gameObject);
        }

        #endregion

        void IScenarioObject.OnScenarioNameChanged( string sceneName )
        {

        }

        void IScenarioObject.OnPos( Vector3 pos )
        {
            gameObject.transform.position = pos;
        }

        void IScenarioObject.OnScenarioActivate( bool active )
        {
            gameObject.SetActive(active);
        }

        private void Update()
        {
            if (m_Type == NpcAreaTriggerType.EnterStartMove)
            {
                counter++;
                // Every 100 frames the start trigger rechecks the player's distance to the NPC.
                // With radius 4, a squared distance under 16 counts as inside. A player already
                // inside, who raises no new enter event, can then restart the walk once the NPC
                // has stopped.
                if (counter >= 100)
                {
                    counter = 0;
                    if ((Module<Player>.Self.GamePos - actor.transform.position).sqrMagnitude < co.radius * co.radius)
                    {
                          Module<FollowNpcManager>.Self.EnterTrigger(this);
                    }
                }
            }
        }



        public void TalkCloser()
        {
            // Ignored while a calling coroutine runs, so repeated exits do not restart the bubble
            // cycle.
            if (stopTalk)
            {
                if (talkCoroutine != null) StopCoroutine(talkCoroutine);
                talkCoroutine = StartCoroutine(KeepTalkingCloser());
                stopTalk = false;
            }
        }

        public void EndTalkCloser()
        {
            if (talkCoroutine != null) StopCoroutine(talkCoroutine);
            talkCoroutine = null;
            stopTalk = true;
        }

        IEnumerator KeepTalkingCloser()
        {
            actor.ClearActionQueue();
            actor.behaveState = BehaveState.Idle;
            // First the NPC stops and faces the player. A bubble follows one second later unless
            // EndTalkCloser ran in the meantime.
            actor.DoCommand(ACType.Rotate, ACTRotateTarPara.Construct(Module<Player>.Self.actor.transform, false));
            
            yield return new WaitForSeconds(1f);
			if(stopTalk)yield break;
            
            if (!actor.IsActionRunning(ACType.Bubble))
            {
                actor.ClearActionQueue();
                actor.DoCommand(ACType.Bubble, ACTBubblePara.Construct(MissionConstants.FollowNpc_Bubble_Talk_00, 2f, 1));
				actor.DoCommand(ACType.Rotate, ACTRotateTarPara.Construct(Module<Player>.Self.actor.transform, false));
            }
			// Every six seconds the bubble and turn repeat, skipped while the NPC is in a
			// conversation.
			while(true)
			{
				yield return new WaitForSeconds(6f);
				if(stopTalk)break;
				if(!Module<ConversationManager>.Self.InTalking(actor.id))
				{
					actor.ClearActionQueue();
                	actor.DoCommand(ACType.Bubble, ACTBubblePara.Construct(MissionConstants.FollowNpc_Bubble_Talk_00, 2f, 1));
					actor.DoCommand(ACType.Rotate, ACTRotateTarPara.Construct(Module<Player>.Self.actor.transform, false));
				}
			}
        }

        #region back to trigger
        public void MakePlayerBackToTrigger()
        {
            actor.behaveState = BehaveState.Idle;
            // Opens conversation slot 0 with FollowNpcManager.MakePlayerBacktotrigger as its
            // callback, which runs MakePlayerBackToTriggerOnClick on t2.
            Module<ConversationManager>.Self.StartMessageConversation(0, MissionConstants.FollowNpc_Stop_Talk_00, Module<FollowNpcManager>.Self.MakePlayerBacktotrigger, actor);
        }

        public void MakePlayerBackToTriggerOnClick(int index = -1)
        {
            Module<ConversationManager>.Self.StopMesssageConversation(0);
            StartCoroutine(BackToTrigger());
        }

        private IEnumerator BackToTrigger()
        {
            Singleton<GameFlag>.Instance.Add(Flag.CutScene, backToTriggerLocker);
            var player = Module<Player>.Self.actor;
            InBackTrigger = true;
            Module<Player>.Self.DoStopAllAction();
            // The loop below waits until the player is within radius - 2.5 of the centre. With
            // radius 10 that is 7.5, so the player ends well inside the sphere.
            Module<Player>.Self.DoMove(transform.position, ActorNs.MoveMode.Run, co.radius - 2.5f, co.radius - 3, 0);
            int counter = 0;
            while ((player.transform.position - transform.position).sqrMagnitude > (co.radius - 2.5f) * (co.radius - 2.5f))
            {
                counter++;
                // After 20 half-second waits, about ten seconds, the player is placed at the
                // trigger centre instead.
                if (counter > 20) 
                {
                    player.gamePos = transform.position;
                    break;
                }
                yield return new WaitForSeconds(0.5f);
            }
            // Stops the player and lifts the cut-scene flag whether the player walked in or was
            // placed.
            Module<Player>.Self.DoStopAllAction();
            Singleton<GameFlag>.Instance.Remove(Flag.CutScene, backToTriggerLocker);
            InBackTrigger = false;
        }
        #endregion
    }
}
