namespace MiraFen
{
    /// <summary>
    /// A script argument: a literal, or a named variable read each time its Value is asked for
    /// (written "$name" in the script).
    /// </summary>
    public class VarRef
    {
        private readonly Variable mLiteral;
        private readonly string mName;
        private readonly Trigger mTrigger;

        public VarRef(VarValue literal)
        {
            mLiteral = new Variable(literal);
        }

        public VarRef(string name, Trigger trigger)
        {
            mName = name;
            mTrigger = trigger;
        }

        /// <summary>
        /// The variable behind the reference; a name no scope holds yet is added to the trigger.
        /// </summary>
        public Variable Var
        {
            get
            {
                if (mLiteral != null)
                {
                    return mLiteral;
                }
                return mTrigger.GetVar(mName, true) ?? mTrigger.AddVar(mName, Variable.EScope.Trigger);
            }
        }

        public VarValue Value
        {
            get
            {
                VarValue v = Var.Value;
                if (v == null)
                {
                    throw new System.InvalidOperationException("script variable $" + mName + " has no value");
                }
                return v;
            }
        }

        public int GetInt() { return (int)Value; }
        public bool GetBool() { return (bool)Value; }
        public string GetString() { return (string)Value; }

        public override string ToString()
        {
            return mLiteral != null ? mLiteral.ToString() : "$" + mName + "(" + Var + ")";
        }
    }
}
