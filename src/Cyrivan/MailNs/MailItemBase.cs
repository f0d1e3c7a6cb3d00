using System.IO;
using Cyrivan.ModuleNs;
using Fenbemex;

namespace Cyrivan.MailNs
{
    /// <summary>
    /// One letter in the mailbox: a row of the Mail table (type, title, body and sender texts,
    /// icon) with the date it came and whether it was opened and read. A read letter is "Empty":
    /// the mailbox lists it under the read tab.
    /// </summary>
    public class MailItemBase
    {
        [DbReader.DbField("id", ',')]
        private int id;
        [DbReader.DbField("type", ',')]
        private int type;
        [DbReader.DbField("title", ',')]
        private int title;
        [DbReader.DbField("content", ',')]
        private int content;
        [DbReader.DbField("sender", ',')]
        private int sender;
        [DbReader.DbField("icon", ',')]
        private string icon;

        private GameDateTime sendDate;
        private bool readed;

        /// <summary>
        /// Opened on screen at least once; saved with the letter.
        /// </summary>
        public bool isOpened;

        protected MailItemBase()
        {
        }

        public int Id
        {
            get { return id; }
        }

        public MailType Type
        {
            get { return (MailType)type; }
        }

        public string IconPath
        {
            get { return icon; }
        }

        public virtual bool Empty
        {
            get { return readed; }
        }

        public void SetReaded(bool readed)
        {
            this.readed = readed;
        }

        public int GetTitle()
        {
            return title;
        }

        public virtual string GetContent()
        {
            return TextMgr.GetStr(content);
        }

        public string GetSenderName()
        {
            return TextMgr.GetStr(sender);
        }

        public string GetSendDate()
        {
            return TextConst.MonthName[sendDate.Month].Trim() + " " + sendDate.Day;
        }

        /// <summary>
        /// Stamps the letter with today's date as it goes into the mailbox.
        /// </summary>
        public void Send()
        {
            sendDate = Module<TimeManager>.Self.DateTime;
        }

        public virtual void Serialize(BinaryWriter w)
        {
            w.Write(sendDate.Ticks);
            w.Write(readed);
            w.Write(isOpened);
        }

        public virtual void Deserialize(BinaryReader r)
        {
            sendDate = new GameDateTime(r.ReadInt64());
            readed = r.ReadBoolean();
            isOpened = r.ReadBoolean();
        }
    }
}
