using System.IO;
using Cyrivan.ArchiveNs;

namespace Cyrivan.HomeNs
{
    /// <summary>
    /// The player's home: its name (given once, for the newspaper's ads and the sign), the level
    /// of the house and of the workshop. Kept in the save.
    /// </summary>
    public class HomeModule : ArchivableModule<HomeModule>
    {
        public int HomeLevel { get; set; }

        public int FactoryLevel { get; set; }

        /// <summary>
        /// Set by the home name panel; empty until the home is named.
        /// </summary>
        public string HomeName { get; set; }

        public bool HomeNameSet
        {
            get { return !string.IsNullOrEmpty(HomeName); }
        }

        protected override void OnInit()
        {
            base.OnInit();
            HomeLevel = 0;
            FactoryLevel = 0;
            HomeName = string.Empty;
        }

        protected override void Serialize(BinaryWriter w)
        {
            w.Write(HomeLevel);
            w.Write(FactoryLevel);
            w.Write(HomeName);
        }

        protected override void Deserialize(BinaryReader r)
        {
            HomeLevel = r.ReadInt32();
            FactoryLevel = r.ReadInt32();
            HomeName = r.ReadString();
        }
    }
}
