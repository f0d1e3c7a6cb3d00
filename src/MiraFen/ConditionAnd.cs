/*
 * Conjunction of the child conditions built from its XML node; Do short-circuits on the first
 * false and is true when the list is empty.
 */
using System.Xml;

namespace MiraFen
{
    public class ConditionAnd : ConditionGroup
    {
        protected int mIndex;
        public override bool Do()
        {
            foreach (Condition a in mList)
            {
                if (!a.Do())
                {
                    return false;
                }
            }
            return true;
        }
        public override bool Parse()
        {
            // base.Parse allocates mList, so it must run before Add.
            if (!base.Parse())
            {
                return false;
            }
            mIndex = Util.GetInt(mInfo, "index");

            // Children whose statement name the factory does not know, or whose Parse fails, are
            // skipped without failing this Parse.
            foreach (XmlNode node in mInfo.ChildNodes)
            {
                Condition t = mFactory.CreateCondition(Util.GetStmtName(node));
                if (t != null)
                {
                    t.SetInfo(mFactory, node);
                    t.SetTrigger(mTrigger);
                    if (t.Parse())
                    {
                        Add(t);
                    }
                }
            }
            return true;
        }
    }
}
