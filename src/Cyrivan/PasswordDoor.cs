using Cyrivan.ModuleNs;
using UnityEngine;
using UnityEngine.Events;

namespace Cyrivan
{
    /// <summary>
    /// A door with a code of nine switches ('0'/'1'): using it (its PlayerTarget) opens the code
    /// pad; the right code raises onOpen, which the scene wires to what opens.
    /// </summary>
    [RequireComponent(typeof(PlayerTarget))]
    public class PasswordDoor : MonoBehaviour
    {
        [SerializeField]
        string password = "000000000";

        public UnityEvent onOpen = new UnityEvent();

        void Start()
        {
            GetComponent<PlayerTarget>().eventor += arg => Module<PasswordDoorMgr>.Self.Open(this);
        }

        public bool Check(string code)
        {
            return code == password;
        }
    }
}
