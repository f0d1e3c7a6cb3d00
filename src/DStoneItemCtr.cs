/*
 * Stone kind of dynamic item controller. Spawned children get the "Stone" tag, their layout file
 * comes from the DStone folder, and their table rows are fetched by name from the place-item data
 * manager.
 */
using Cyrivan;
using UnityEngine;

public class DStoneItemCtr : DynamicItemCtr<DStoneItemTarget>
{
    public override string Tag
    {
        get
        {
            return "Stone";
        }
    }

    public override string TypeName
    {
        get
        {
            return "DStone";
        }
    }

    public override void OnInit()
    {

    }

    public override string GetPrefabPath()
    {
        return base.GetPrefabPath();
    }

    public override PlaceItemData GetItemDataByNameAndGroup(string str, int dropType)
    {
        return Cyrivan.ModuleNs.Module<PlaceItemDataMgr>.Self.GetItemDataByName(str, dropType);
    }
}
