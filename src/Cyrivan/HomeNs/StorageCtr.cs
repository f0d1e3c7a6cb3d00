using Cyrivan.HomeViewerNs;
using Cyrivan.InputSolutionNs;
using Cyrivan.MessageSystem;
using UnityEngine;

namespace Cyrivan.HomeNs
{
    /// <summary>
    /// The object of a storage chest placed on the farm: the player's interact opens the storage
    /// screen on its chest, with the chest's name.
    /// </summary>
    [RequireComponent(typeof(PlayerTargetMultiAction))]
    public class StorageCtr : UnitViewer
    {
        private PlayerTargetMultiAction playerTarget;

        public override void SetUnit(Unit unit)
        {
            base.SetUnit(unit);
            playerTarget = GetComponent<PlayerTargetMultiAction>();
            playerTarget.SetAction(ActionType.ActionInteract, 901600);
            playerTarget.TriggerEvent += Handler;
        }

        private void OnDestroy()
        {
            if (playerTarget != null)
                playerTarget.TriggerEvent -= Handler;
        }

        private void Handler(ActionType type)
        {
            StorageUnit storage = (StorageUnit)Unit;
            MessageManager.Instance.Dispatch("StorageUI", new object[] { storage, TextMgr.GetStr(storage.ItemNameId) });
        }
    }
}
