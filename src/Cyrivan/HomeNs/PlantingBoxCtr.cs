using Cyrivan.HomeViewerNs;
using Cyrivan.InputSolutionNs;
using Cyrivan.ItemSystem;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan.HomeNs
{
    /// <summary>
    /// The object of a planting box placed on the farm: the player's attack plants the seed in
    /// hand in an empty box, or pours a nutrient in hand into it (its energy in nutrient), each
    /// taking one from the bag; the interact harvests a ripe plant.
    /// </summary>
    [RequireComponent(typeof(PlayerTargetMultiAction))]
    public class PlantingBoxCtr : UnitViewer
    {
        private PlantingBoxUnit box;
        private PlayerTargetMultiAction playerTarget;

        public override void SetUnit(Unit unit)
        {
            base.SetUnit(unit);
            box = (PlantingBoxUnit)unit;
            playerTarget = GetComponent<PlayerTargetMultiAction>();
            playerTarget.SetAction(ActionType.ActionAttack, 901601);
            playerTarget.SetAction(ActionType.ActionInteract, 901602);
            playerTarget.TriggerEvent += Handler;
        }

        private void OnDestroy()
        {
            if (playerTarget != null)
                playerTarget.TriggerEvent -= Handler;
        }

        private void Handler(ActionType type)
        {
            if (type == ActionType.ActionInteract)
            {
                if (box.PlantRiped)
                    box.HarvestPlant();
                return;
            }
            ItemBag bag = Module<Player>.Self.bag;
            ItemObject item = bag.itemBar.GetCurUseItem();
            if (item == null)
                return;
            ItemSeedCmpt seed = item.GetComponent<ItemSeedCmpt>();
            if (seed != null && !box.HasPlant)
                box.SetPlant(seed);
            else if (!item.ItemBase.ContainsType(ItemType.Nutrient) || !box.TryAddNutrient(item.ItemBase.Energy, true))
                return;
            bag.RemoveItem(item.ItemDataId, 1, true, true);
        }
    }
}
