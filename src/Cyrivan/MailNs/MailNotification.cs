using System.IO;

namespace Cyrivan.MailNs
{
    /// <summary>
    /// A notice that names a number of days (how long a research still takes): its body text
    /// holds {0} for them.
    /// </summary>
    public class MailNotification : MailItemBase
    {
        private int days;

        public int Days
        {
            set { days = value; }
        }

        public override string GetContent()
        {
            return string.Format(base.GetContent(), TextConst.GetDay(days));
        }

        public override void Serialize(BinaryWriter w)
        {
            base.Serialize(w);
            w.Write(days);
        }

        public override void Deserialize(BinaryReader r)
        {
            base.Deserialize(r);
            days = r.ReadInt32();
        }
    }
}
