using System.Collections.Generic;

namespace Cyrivan.SkillNs
{
    /// <summary>
    /// A skill's row of the Skill table: the caster's animation (an animator bool, or "weapon"),
    /// how long it runs and when it strikes (seconds), its damage (dmg plus attack times
    /// attack_factor), the reach of a strike at a given target (0 any), whether a hit can break it
    /// (breakless 1 no), its cool-down, the buff it puts on those it hits (0 none) and the speed
    /// of the shot it fires at its target (0 none: it strikes at once).
    /// </summary>
    public class SkillData
    {
        [DbReader.DbField("id", ',')]
        public int id;
        [DbReader.DbField("anim", ',')]
        public string anim;
        [DbReader.DbField("time", ',')]
        public float time;
        [DbReader.DbField("hit_time", ',')]
        public float hitTime;
        [DbReader.DbField("dmg", ',')]
        public float dmg;
        [DbReader.DbField("attack_factor", ',')]
        public float attackFactor;
        [DbReader.DbField("range", ',')]
        public float range;
        [DbReader.DbField("breakless", ',')]
        public int breakless;
        [DbReader.DbField("cd", ',')]
        public float cd;
        [DbReader.DbField("buff", ',')]
        public int buff;
        [DbReader.DbField("projectile", ',')]
        public float projectile;

        static List<SkillData> rows;

        public static SkillData Get(int id)
        {
            if (rows == null)
            {
                rows = DbReader.Read<SkillData>(LocalDb.cur.ReadFullTable("Skill"), 20);
            }
            return rows.Find(r => r.id == id);
        }
    }
}
