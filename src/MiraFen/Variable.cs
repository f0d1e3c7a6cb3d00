using System.IO;

namespace MiraFen
{
    /// <summary>
    /// A named script variable. Its scope says who keeps it: the trigger, the script, or the
    /// script manager (global, shared by every script).
    /// </summary>
    public class Variable
    {
        public enum EScope
        {
            Trigger,
            Script,
            Global,
        }

        public VarValue Value { get; set; }

        public Variable(VarValue value)
        {
            Value = value;
        }

        public override string ToString()
        {
            return Value == null ? "null" : Value.ToString();
        }
    }
}
