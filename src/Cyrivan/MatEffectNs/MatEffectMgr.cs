using System.Collections.Generic;

namespace Cyrivan.MatEffectNs
{
    /// <summary>
    /// The particle a hit makes where one material strikes another: the Mat_Effect table gives an
    /// Effect id for each pair of the striking material and the one struck.
    /// </summary>
    public class MatEffectMgr : Singleton<MatEffectMgr>, ISingleton
    {
        private class MatEffectRow
        {
            [DbReader.DbField("Attack_Mat", ',')]
            public int attackMat;
            [DbReader.DbField("Hit_Mat", ',')]
            public int hitMat;
            [DbReader.DbField("Particle", ',')]
            public int particle;
        }

        private List<MatEffectRow> rows;

        void ISingleton.Init()
        {
            rows = DbReader.Read<MatEffectRow>(LocalDb.cur.ReadFullTable("Mat_Effect"), 16);
        }

        /// <summary>
        /// 0 (no particle) for a pair the table lacks.
        /// </summary>
        public int GetMatParticle(int attackMat, int hitMat)
        {
            MatEffectRow row = rows.Find(r => r.attackMat == attackMat && r.hitMat == hitMat);
            return row != null ? row.particle : 0;
        }
    }
}
