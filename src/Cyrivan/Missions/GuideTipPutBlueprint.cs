/*
 * A guide tip that stays up until the player puts something on a blueprint. The constructor
 * subscribes to the SceneItemManager module's PutOnBlueprint event, the handler sets a flag, and
 * CheckCancel returns it unless the base cancels first. OnDestroy unsubscribes again.
 */
using UnityEngine;
using Cyrivan.ModuleNs;
using RensaTia;

namespace Cyrivan.Missions
{
    class GuideTipPutBlueprint : GuideTip
    {
        bool HasPutOnBlueprint = false;

        public GuideTipPutBlueprint(GuideTipsType tipType, int contentId, GuideTipsCategory category)
            : base(tipType, contentId, category)
        {
            Module<SceneItemManager>.Self.PutOnBlueprint += OnPutOnBlueprint;
        }

        public void OnPutOnBlueprint(int itemId)
        {
            HasPutOnBlueprint = true;
        }

        public override bool CheckCancel()
        {
            if (base.CheckCancel() == true)
                return true;
            return HasPutOnBlueprint;
        }

        public override bool CheckHide()
        {
            return false;
        }

        public override bool CheckShow()
        {
            return true;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // This must detach from the same module instance it attached to; otherwise the event
            // keeps a reference to this tip and keeps calling it.
            Module<SceneItemManager>.Self.PutOnBlueprint -= OnPutOnBlueprint;
        }
    }
}
