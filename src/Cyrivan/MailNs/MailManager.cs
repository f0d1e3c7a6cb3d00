using System.Collections.Generic;
using System.IO;
using Cyrivan.ArchiveNs;
using Cyrivan.ModuleNs;

namespace Cyrivan.MailNs
{
    /// <summary>
    /// The player's mailbox: letters in the order they came, each saved with its date and read
    /// state. A letter is rebuilt on load from its row of the Mail table.
    /// </summary>
    [ModuleRequire(typeof(TimeManager))]
    public class MailManager : ArchivableModule<MailManager>
    {
        private List<MailItemBase> mails = new List<MailItemBase>();

        public MailItemBase[] MailList
        {
            get { return mails.ToArray(); }
        }

        public void SendToMailBox(MailItemBase mail)
        {
            mail.Send();
            mails.Add(mail);
        }

        protected override void Serialize(BinaryWriter w)
        {
            w.Write(mails.Count);
            foreach (MailItemBase mail in mails)
            {
                w.Write(mail.Id);
                mail.Serialize(w);
            }
        }

        protected override void Deserialize(BinaryReader r)
        {
            mails.Clear();
            int count = r.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                MailItemBase mail = MailFactory.Create(r.ReadInt32());
                mail.Deserialize(r);
                mails.Add(mail);
            }
        }
    }
}
