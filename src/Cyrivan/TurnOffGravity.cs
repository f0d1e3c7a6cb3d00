namespace Cyrivan
{
    /// <summary>
    /// A gravity effector that switches gravity off while it is added to a motor (scene loading,
    /// the jet pack, an inactive actor).
    /// </summary>
    public class TurnOffGravity : IHaveGravity
    {
        public bool HaveGravity
        {
            get { return false; }
        }
    }
}
