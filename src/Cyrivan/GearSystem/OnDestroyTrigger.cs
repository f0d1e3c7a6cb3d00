/*
 * Fires the trigger while its object is being destroyed. OnTrigger runs before the base class's
 * own OnDestroy cleanup.
 */
using UnityEngine;

namespace Cyrivan.GearSystem
{
    /// <summary>
    /// 消失触发（装备在Actor上则其死亡时触发）
    /// </summary>
    [Help(help = "当添加了该Trigger的物体被销毁时，触发（被动）。")]
    public class OnDestroyTrigger : Trigger
    {
        /// <summary>
        /// 触发
        /// </summary>
        protected override void OnDestroy()
        {
            OnTrigger();
            base.OnDestroy();
        }
    }
}
