using Cyrivan.ActorNs;

namespace Cyrivan.DungeonModuleNs
{
    /// <summary>
    /// A monster alive on the current trial floor, with the conf it was spawned from.
    /// </summary>
    public class MonsterData
    {
        public Actor actor;
        public TrialDungeonMonsterConfInfo refData;

        public MonsterData(Actor actor, TrialDungeonMonsterConfInfo refData)
        {
            this.actor = actor;
            this.refData = refData;
        }
    }
}
