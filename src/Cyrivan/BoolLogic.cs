using System.Collections.Generic;

namespace Cyrivan
{
    /// <summary>
    /// Combines the values added to it into one Result; holders add and later remove the same
    /// value object, which counts once however often it is added (the UI state machine adds a
    /// screen's time stop both as the change is asked and as it is played, and removes it once).
    /// </summary>
    public abstract class BoolLogic
    {
        public interface IValue
        {
            bool Value { get; }
        }

        protected List<IValue> values = new List<IValue>();

        protected BoolLogic()
        {
            Evaluate();
        }

        public bool Result { get; private set; }

        public void Add(IValue value)
        {
            if (!values.Contains(value))
            {
                values.Add(value);
            }
            Evaluate();
        }

        public bool Remove(IValue value)
        {
            bool removed = values.Remove(value);
            Evaluate();
            return removed;
        }

        /// <summary>
        /// Recomputes Result from the values' current state.
        /// </summary>
        public void Evaluate()
        {
            Result = Combine();
        }

        protected abstract bool Combine();
    }

    /// <summary>
    /// True while no value is false.
    /// </summary>
    public class BoolLogicAnd : BoolLogic
    {
        protected override bool Combine()
        {
            return values.TrueForAll(v => v.Value);
        }
    }

    /// <summary>
    /// True while any value is true.
    /// </summary>
    public class BoolLogicOr : BoolLogic
    {
        protected override bool Combine()
        {
            return values.Exists(v => v.Value);
        }
    }

    /// <summary>
    /// A key that votes true: a time stop, a hider, a lock.
    /// </summary>
    public class BoolTrue : BoolLogic.IValue
    {
        public bool Value
        {
            get { return true; }
        }
    }

    /// <summary>
    /// A key that votes false, e.g. against visibility in an And.
    /// </summary>
    public class BoolFalse : BoolLogic.IValue
    {
        public bool Value
        {
            get { return false; }
        }
    }
}
