using System.Collections.Generic;
using System.IO;
using Cyrivan.ArchiveNs;
using Cyrivan.MessageSystem;

namespace Cyrivan
{
    /// <summary>
    /// The first-time guides: each shows once per game, the first time its screen opens (its text,
    /// Text 103100 + the guide, as the HUD's large banner tip); the guides shown are saved.
    /// </summary>
    public class UIGuideModule : ArchivableModule<UIGuideModule>
    {
        public enum GuideType
        {
            CatchCowGame,
            SlotMachine,
            Swing,
        }

        readonly HashSet<GuideType> shown = new HashSet<GuideType>();

        /// <summary>
        /// Shows the guide unless it has been shown; true when it shows.
        /// </summary>
        public bool TryActivate(GuideType type, object[] args = null)
        {
            if (!shown.Add(type))
            {
                return false;
            }
            MessageManager.Instance.Dispatch("BannerTips", new object[] { 0, TextMgr.GetStr(103100 + (int)type), 5f, true }, DispatchType.IMME);
            return true;
        }

        protected override void OnInit()
        {
            base.OnInit();
            shown.Clear();
        }

        protected override void Serialize(BinaryWriter w)
        {
            w.Write(shown.Count);
            foreach (GuideType type in shown)
            {
                w.Write((int)type);
            }
        }

        protected override void Deserialize(BinaryReader r)
        {
            shown.Clear();
            int count = r.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                shown.Add((GuideType)r.ReadInt32());
            }
        }
    }
}
