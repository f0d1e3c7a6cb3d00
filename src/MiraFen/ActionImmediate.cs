namespace MiraFen
{
    /// <summary>
    /// A script action that does all its work in the tick that runs it.
    /// </summary>
    public abstract class ActionImmediate : TriggerChild
    {
        public bool Do()
        {
            return Exec();
        }

        protected abstract bool Exec();
    }
}
