/*
 * Sends a Player-tagged collider through the Portal on the same object when it enters the trigger.
 * It disables itself first, checks CanPortal without the time guard, then calls Do.
 */
using UnityEngine;

namespace Cyrivan.PortalNs
{
    /// <summary>
    /// 自动进行传送挂载的脚本在脚本上
    /// </summary>
    [RequireComponent(typeof(Portal))]
    public class PortalAutoEnter : MonoBehaviour
    {
        public void OnTriggerEnter(Collider other)
        {
            if (!other.gameObject.CompareTag("Player"))
                return;
            enabled = false;
            var portal = GetComponent<Portal>();
            if (!portal.CanPortal())
                return;
            portal.Do();
        }
    }
}
