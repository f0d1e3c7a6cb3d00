/*
 * Turns every collider in ObjCols into a trigger while something enters this object's trigger, and
 * back into a solid collider on any exit, even while other objects are still inside.
 */
using UnityEngine;

namespace Cyrivan
{
    public class UnderColProtect : MonoBehaviour
    {
        [SerializeField]
        Collider[] ObjCols;

        [SerializeField]
        Collider protectCol;

        private void OnTriggerEnter(Collider other)
        {
            foreach (var item in ObjCols)
            {
                item.isTrigger = true;
            }

        }
        private void OnTriggerExit(Collider other)
        {
            foreach (var item in ObjCols)
            {
                item.isTrigger = false;
            }

        }
    }
}
