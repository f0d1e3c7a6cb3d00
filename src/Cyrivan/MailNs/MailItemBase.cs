using System.Collections.Generic;
using System.IO;
using Cyrivan.ModuleNs;
using Fenbemex;

namespace Cyrivan.MailNs
{
    /// <summary>
    /// One letter in the mailbox: a row of the Mail table (type, title, body and sender texts,
    /// icon, a gift letter's items) with the date it came, whether it was opened and read, and
    /// whether its items were taken. A read letter is "Empty": the mailbox lists it under the read
    /// tab.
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
        /// <summary>
        /// "id_count" pairs split on ','.
        /// </summary>
        [DbReader.DbField("items", ' ')]
        private string items;

        private GameDateTime sendDate;
        private bool readed;
        private bool taken;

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

        public List<IdCount> Items
        {
            get { return IdCount.GetIdCountList(items); }
        }

        /// <summary>
        /// The letter's items go to the bag, once.
        /// </summary>
        public void TakeItems()
        {
            if (!taken)
            {
                taken = true;
                Module<Player>.Self.bag.AddItemList(Items);
            }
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
            w.Write(taken);
        }

        public virtual void Deserialize(BinaryReader r)
        {
            sendDate = new GameDateTime(r.ReadInt64());
            readed = r.ReadBoolean();
            isOpened = r.ReadBoolean();
            taken = r.ReadBoolean();
        }
    }
}
