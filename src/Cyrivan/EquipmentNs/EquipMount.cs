using UnityEngine;

namespace Cyrivan.EquipmentNs
{
    /// <summary>
    /// How a held item sits on its holder: its place and turn on the hand bone, and on the back
    /// when put away.
    /// </summary>
    public class EquipMount : MonoBehaviour
    {
        [SerializeField]
        private Vector3 handPos;

        [SerializeField]
        private Vector3 handEuler;

        [SerializeField]
        private Vector3 backPos;

        [SerializeField]
        private Vector3 backEuler;

        public void MountOnHand(Transform bone)
        {
            Mount(bone, handPos, handEuler);
        }

        public void MountOnBack(Transform bone)
        {
            Mount(bone, backPos, backEuler);
        }

        private void Mount(Transform bone, Vector3 pos, Vector3 euler)
        {
            transform.parent = bone;
            transform.localPosition = pos;
            transform.localRotation = Quaternion.Euler(euler);
        }
    }
}
