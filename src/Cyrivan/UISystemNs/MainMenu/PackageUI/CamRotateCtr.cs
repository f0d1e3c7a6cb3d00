using UnityEngine;

namespace Cyrivan.UISystemNs.MainMenu.PackageUI
{
    /// <summary>
    /// The preview camera of the player's panel: it looks at target, under which the panel puts a
    /// copy of the player's model, and turns it by speed degrees a second about its up axis.
    /// </summary>
    public class CamRotateCtr : MonoBehaviour
    {
        public Transform target;
        public float speed;

        void Update()
        {
            target.Rotate(Vector3.up, speed * Time.unscaledDeltaTime);
        }
    }
}
