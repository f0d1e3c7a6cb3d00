/*
 * A guide tip that stays up until the player picks up an item. The constructor subscribes to
 * PlantInteraction.pickItem, any pickup sets a flag, and CheckCancel returns that flag once the
 * base check does not already cancel.
 */
using UnityEngine;
using Cyrivan.Spawn;

namespace Cyrivan.Missions
{
    class GuideTipPickItem : GuideTip
    {
        /// <summary>
        /// This is set by any pickup, whatever the dropId, and is never reset.
        /// </summary>
        bool HasPickItem = false;

        public GuideTipPickItem(GuideTipsType tipType, int contentId, GuideTipsCategory category)
            :base(tipType, contentId, category)
        {
            PlantInteraction.pickItem += OnPickItem;
        }

        public void OnPickItem(int dropId)
        {
            HasPickItem = true;
        }

        public override bool CheckCancel()
        {
            if (base.CheckCancel() == true)
                return true;
            return HasPickItem;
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
            PlantInteraction.pickItem -= OnPickItem;
        }

    }
}
