using System;
using System.Collections.Generic;
using Cyrivan.ActorNs;
using Cyrivan.EG;
using Cyrivan.FavorSystemNs;
using Cyrivan.ModuleNs;
using Cyrivan.NpcInstanceNs;
using Cyrivan.ScenarioNs;
using UnityEngine;

namespace Cyrivan
{
    /// <summary>
    /// What one actor feels toward another (a villager's jealousy of the player), as flags per
    /// ordered pair of actor ids. A partner of the player (lover or spouse) who sees him out with
    /// another villager (in the scene, as near as the date's talk needs) is jealous of him until
    /// the next morning, and the date stops (EGMgr.StopEngagement).
    /// </summary>
    public class NpcRelationModule : UpdatableModule<NpcRelationModule>
    {
        [Flags]
        public enum RelationMask
        {
            None = 0,
            Jealous = 1,
        }

        const float SeeDistance = 8f;

        readonly Dictionary<long, RelationMask> relations = new Dictionary<long, RelationMask>();

        public bool ContainsFlag(int actorId, int targetId, RelationMask flag)
        {
            RelationMask mask;
            return relations.TryGetValue(Key(actorId, targetId), out mask) && (mask & flag) == flag;
        }

        static long Key(int actorId, int targetId)
        {
            return ((long)actorId << 32) | (uint)targetId;
        }

        protected override void OnLoad()
        {
            base.OnLoad();
            Module<SleepModule>.Self.PlayerWakeUpAfterArchiveEvent += relations.Clear;
        }

        protected override void OnInit()
        {
            base.OnInit();
            relations.Clear();
        }

        protected override void Update()
        {
            if (!Module<EGMgr>.Self.IsDateStart())
            {
                return;
            }
            Actor player = Module<Player>.Self.actor;
            int dated = Module<EGMgr>.Self.GetDateNpcID();
            Module<NpcInstanceModule>.Self.Traversal(id =>
            {
                Actor npc = Module<ActorMgr>.Self.Get(id);
                FavorObject favor = Module<FavorManager>.Self.GetFavorObject(id);
                if (npc != null && favor != null && favor.RelationshipType > RelationType.stranger
                    && npc.SceneName == Module<ScenarioModule>.Self.CurrentScenarioName
                    && Vector3.Distance(npc.gamePos, player.gamePos) < SeeDistance)
                {
                    relations[Key(id, player.id)] = RelationMask.Jealous;
                    Module<EGMgr>.Self.StopEngagement();
                }
            }, id => id != dated);
        }
    }
}
