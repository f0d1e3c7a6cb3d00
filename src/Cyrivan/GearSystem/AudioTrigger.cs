/*
 * Exposes OnTrigger through the public TriggerIt method, so other code can fire it directly.
 */
using UnityEngine;

namespace Cyrivan.GearSystem
{
    /// <summary>
    /// Audio触发器
    /// </summary>
    [Help(help = "声音触发器。")]
    public class AudioTrigger : HaveCoolDownTrigger
    {
        public void TriggerIt()
        {
            OnTrigger();
        }
    }
}
