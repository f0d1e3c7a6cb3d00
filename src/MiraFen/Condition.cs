/*
 * Base for trigger conditions; Do returns true unless a subclass overrides it.
 */
namespace MiraFen
{
    public abstract class Condition : TriggerChild
    {
        public virtual bool Do()
        {
            return true;
        }
    }
}
