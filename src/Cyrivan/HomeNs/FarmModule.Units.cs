/*
 * Chooses the unit object for a farm item by its kind: one of three machine classes, a storage
 * unit for plain pieces, or a planting box. Any kind not listed leaves the ref parameter as it was
 * passed in.
 */
using Cyrivan.ItemSystem;

namespace Cyrivan.HomeNs
{
    public partial class FarmModule
    {
        /// <summary>
        /// The unit of the machine, planting box and chest (a plain piece) pieces; other kinds make
        /// none.
        /// </summary>
        partial void CreateUnit(ItemObject item, ItemFarmNormalItemCmpt farmItem, ref Unit unit)
        {
            switch (farmItem.Type)
            {
                case FarmNormalItemType.PowerMachine:
                    unit = new PowerMachine();
                    break;
                case FarmNormalItemType.BufferMachine:
                    unit = new BufferMachine();
                    break;
                case FarmNormalItemType.DryingMachine:
                    unit = new DryingMachine();
                    break;
                case FarmNormalItemType.Normal:
                    unit = new StorageUnit();
                    break;
                case FarmNormalItemType.PlantingBox:
                    // Only the planting box is built with state from the item: its farm component,
                    // plus the nutrient container component fetched from the same item.
                    unit = new PlantingBoxUnit(farmItem, item.GetComponent<ItemNutrientContainerCmpt>());
                    break;
            }
        }
    }
}
