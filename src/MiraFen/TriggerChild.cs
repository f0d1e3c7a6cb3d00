using System.Xml;

namespace MiraFen
{
    /// <summary>
    /// A part of a trigger built from one script statement: an event, a condition or an action.
    /// </summary>
    public abstract class TriggerChild
    {
        protected XmlNode mInfo;
        protected Factory mFactory;
        protected Trigger mTrigger;

        public void SetInfo(Factory factory, XmlNode info)
        {
            mFactory = factory;
            mInfo = info;
        }

        public void SetTrigger(Trigger trigger)
        {
            mTrigger = trigger;
        }

        public virtual bool Parse()
        {
            return true;
        }
    }
}
