namespace Cyrivan.GearSystem
{
    /// <summary>
    /// An active trigger: it fires when the player faces the object and interacts (the object's
    /// PlayerTarget, added if missing).
    /// </summary>
    public abstract class ProactiveTrigger : HaveCoolDownTrigger
    {
        protected override void Start()
        {
            base.Start();
            PlayerTarget target = GetComponent<PlayerTarget>();
            if (target == null)
            {
                target = gameObject.AddComponent<PlayerTarget>();
            }
            target.eventor += arg => OnTrigger();
        }
    }
}
