using CutScene;
using Cyrivan;
using Cyrivan.ACT;
using Cyrivan.ActorNs;
using Cyrivan.Conversations;
using Cyrivan.FavorSystemNs;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace RensaTia
{
    /// <summary>
    /// What story scripts and missions do to NPCs and cutscenes, in one place.
    /// </summary>
    public static class StoryHelper
    {
        /// <summary>
        /// The live actor of that instance id, or null; with a scene name, only if it is there.
        /// </summary>
        public static Actor GetActor(int id, string sceneName = null)
        {
            Actor actor = Module<ActorMgr>.Self.Get(id);
            if (actor != null && !string.IsNullOrEmpty(sceneName) && actor.SceneName != sceneName)
            {
                return null;
            }
            return actor;
        }

        /// <summary>
        /// Gives an NPC favor (shown to the player); npc -1 is the one the player talks with.
        /// </summary>
        public static void AddNpcLikability(int npcId, int value)
        {
            if (npcId == -1)
            {
                npcId = Module<ConversationManager>.Self.ActorId;
            }
            Module<FavorManager>.Self.GainFavorValue(npcId, value, true);
        }

        /// <summary>
        /// Sends an NPC to a place: in another scene it is moved there, in its own it goes there
        /// with the move mode (a MoveMode value).
        /// </summary>
        public static void NpcMoveTo(Actor npc, Vector3 pos, string sceneName, int moveMode)
        {
            if (!string.IsNullOrEmpty(sceneName) && npc.SceneName != sceneName)
            {
                Module<ActorMgr>.Self.MoveToScenario(npc, sceneName, pos);
                return;
            }
            npc.TryDoAction(ACType.Move, ACTMovePosPara.Construct(pos, (MoveMode)moveMode, 0.5f, 0.1f, 0f));
        }

        public static void PlayCG(string name)
        {
            Singleton<CutSceneMngr>.Instance.Play(name);
        }

        public static void StopCG()
        {
            Singleton<CutSceneMngr>.Instance.Stop();
        }
    }
}
