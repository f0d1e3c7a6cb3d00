/*
 * Applies one script assignment: Set binds the target and value variables, then Do reads both
 * current values, combines them by the operator and writes the result back into the target.
 */
namespace MiraFen
{
    /// <summary>
    /// An assignment a script action applies to a variable: "=" (the default), "+", "-", "*" or
    /// "/". Int with int stays int; a float on either side gives a float; "+" on strings joins them.
    /// </summary>
    public class Functor
    {
        private readonly string mOp;
        private Variable mTarget;
        private Variable mValue;

        public Functor(string op)
        {
            // A null or empty operator means plain assignment; others are trimmed, so " + " works
            // as "+".
            mOp = string.IsNullOrEmpty(op) ? "=" : op.Trim();
        }

        public Variable Target { get { return mTarget; } }

        public void Set(Variable target, Variable value)
        {
            mTarget = target;
            mValue = value;
        }

        public void Do()
        {
            VarValue lhs = mTarget.Value;
            VarValue rhs = mValue.Value;
            // An unset target takes the value as it is, whatever the operator.
            if (mOp == "=" || lhs == null)
            {
                mTarget.Value = rhs;
                return;
            }
            // If either side is a string, the two are joined as text: "5" + 2 gives "52".
            if (mOp == "+" && (lhs.Type == VarValue.EType.String || rhs.Type == VarValue.EType.String))
            {
                mTarget.Value = lhs.ToString() + rhs.ToString();
                return;
            }
            if (lhs.Type == VarValue.EType.Int && rhs.Type == VarValue.EType.Int)
            {
                int a = (int)lhs, b = (int)rhs;
                switch (mOp)
                {
                    case "+": mTarget.Value = a + b; return;
                    case "-": mTarget.Value = a - b; return;
                    case "*": mTarget.Value = a * b; return;
                    // Integer division truncates, so 7 / 2 gives 3, and a zero divisor throws.
                    case "/": mTarget.Value = a / b; return;
                }
            }
            else
            {
                // Mixed operands go through the float casts: 7 / 2.0 gives 3.5, a string is parsed
                // as a number, and a bool or Vector3 operand makes the cast throw.
                float a = (float)lhs, b = (float)rhs;
                switch (mOp)
                {
                    case "+": mTarget.Value = a + b; return;
                    case "-": mTarget.Value = a - b; return;
                    case "*": mTarget.Value = a * b; return;
                    case "/": mTarget.Value = a / b; return;
                }
            }
            // Reached only for an operator outside the four arithmetic ones.
            throw new System.InvalidOperationException("unknown script operator " + mOp);
        }

        public override string ToString()
        {
            return mOp + " " + mValue + " -> " + mTarget;
        }
    }
}
