using Cyrivan.ModuleNs;
using Cyrivan.UISystemNs;

namespace Cyrivan
{
    /// <summary>
    /// The door whose code pad is open: the pad checks its code against it and opens it.
    /// </summary>
    public class PasswordDoorMgr : Module<PasswordDoorMgr>
    {
        public PasswordDoor paaswordDoor { get; private set; }

        public void Open(PasswordDoor door)
        {
            paaswordDoor = door;
            UIStateMgr.Instance.ChangeStateByType(UIStateMgr.StateType.PasswordDoor);
        }

        public void Trigger()
        {
            paaswordDoor.onOpen.Invoke();
        }
    }
}
