/*
 * Disjunction of groups: each child node becomes a ConditionAnd whatever its name, so the XML
 * reads as an OR of ANDs.
 */
using System.Xml;

namespace MiraFen
{
    public class ConditionOr : ConditionGroup
    {
        /// <summary>
        /// Stops at the first true group; an empty list gives false.
        /// </summary>
        public override bool Do()
        {
            foreach (Condition a in mList)
            {
                if (a.Do())
                {
                    return true;
                }
            }
            return false;
        }
        public override bool Parse()
        {
            if (!base.Parse())
            {
                return false;
            }

            foreach (XmlNode node in mInfo.ChildNodes)
            {
                ConditionAnd t = new ConditionAnd();
                t.SetInfo(mFactory, node);
                t.SetTrigger(mTrigger);
                // Groups whose Parse fails are dropped.
                if (t.Parse())
                {
                    Add(t);
                }
            }
            return true;
        }
    }
}
