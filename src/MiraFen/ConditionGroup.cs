/*
 * Base for conditions that combine a list of child conditions.
 */
using System.Collections.Generic;
using System.Text;

namespace MiraFen
{
    public abstract class ConditionGroup : Condition
    {
        protected List<Condition> mList;

        public void Add(Condition c)
        {
            mList.Add(c);
        }

        public override bool Parse()
        {
            // mList exists only after Parse, so Add, Do and ToString need Parse first.
            mList = new List<Condition>(mInfo.ChildNodes.Count);
            return true;
        }

        public override string ToString()
        {
            // Type name first, then each child's text on its own line.
            StringBuilder s = new StringBuilder();
            s.AppendLine(GetType().ToString());
            foreach (var t in mList)
            {
                s.AppendLine(t.ToString());
            }
            return s.ToString();
        }
    }
}
