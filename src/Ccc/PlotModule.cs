using System.IO;
using Cyrivan.ArchiveNs;
using Cyrivan.ModuleNs;
using Cyrivan.PKSystemNs;

namespace Ccc
{
    /// <summary>
    /// The plot's own bookkeeping that lives beside the scripts: the survival duels, hooked to
    /// the duel system from init to terminate, ticked each frame and kept in the save.
    /// </summary>
    [ModuleRequire(typeof(PKSystem))]
    public class PlotModule : ArchivableUpdatableModule<PlotModule>
    {
        private SurvivalPk survivalPk = new SurvivalPk();

        public SurvivalPk SurvivalPk
        {
            get { return survivalPk; }
        }

        protected override void OnInit()
        {
            base.OnInit();
            survivalPk = new SurvivalPk();
            survivalPk.Init();
        }

        protected override void OnTerminate()
        {
            survivalPk.Terminate();
            base.OnTerminate();
        }

        protected override void Update()
        {
            survivalPk.Tick();
        }

        protected override void Serialize(BinaryWriter w)
        {
            survivalPk.Serialize(w);
        }

        protected override void Deserialize(BinaryReader r)
        {
            survivalPk.Deserialize(r);
        }
    }
}
