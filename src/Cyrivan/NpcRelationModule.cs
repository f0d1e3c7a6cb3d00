using System;
using System.Collections.Generic;
using Cyrivan.ModuleNs;

namespace Cyrivan
{
    /// <summary>
    /// What one actor feels toward another (a villager's jealousy of the player), as flags per
    /// ordered pair of actor ids.
    /// </summary>
    public class NpcRelationModule : Module<NpcRelationModule>
    {
        [Flags]
        public enum RelationMask
        {
            None = 0,
            Jealous = 1,
        }

        readonly Dictionary<long, RelationMask> relations = new Dictionary<long, RelationMask>();

        public bool ContainsFlag(int actorId, int targetId, RelationMask flag)
        {
            RelationMask mask;
            return relations.TryGetValue(((long)actorId << 32) | (uint)targetId, out mask) && (mask & flag) == flag;
        }

        protected override void OnInit()
        {
            base.OnInit();
            relations.Clear();
        }
    }
}
