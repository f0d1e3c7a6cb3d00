/*
 * Comparison strategies over VarValue, each delegating to VarValue's operators, so a condition can
 * hold the chosen comparison as an object and call Do on two operands.
 */
namespace MiraFen
{
    public abstract class Compare
    {
        public abstract bool Do(VarValue lhs, VarValue rhs);
    }

    public class Greater : Compare
    {
        public override bool Do(VarValue lhs, VarValue rhs)
        {
            return lhs > rhs;
        }
    }
    public class GreaterEqual : Compare
    {
        public override bool Do(VarValue lhs, VarValue rhs)
        {
            // Built from > and ==: lhs 3 and rhs 3 make Greater false but GreaterEqual true;
            // LesserEqual does the same with <.
            return (lhs > rhs || lhs == rhs);
        }
    }
    public class Equal : Compare
    {
        public override bool Do(VarValue lhs, VarValue rhs)
        {
            return lhs == rhs;
        }
    }
    public class NotEqual : Compare
    {
        public override bool Do(VarValue lhs, VarValue rhs)
        {
            return lhs != rhs;
        }
    }
    public class Lesser : Compare
    {
        public override bool Do(VarValue lhs, VarValue rhs)
        {
            return lhs < rhs;
        }
    }
    public class LesserEqual : Compare
    {
        public override bool Do(VarValue lhs, VarValue rhs)
        {
            return (lhs < rhs || lhs == rhs);
        }
    }
}
