/*
 * Spawns a configured group of pickable herb drops at this point. Start looks up the herb config
 * by id and logs an error if it is missing. It spawns only when the voxel dungeon manager holds no
 * data for the current generation scenario. Spawn_Internal chooses a position, asks the item drop
 * manager for the drop group's items and turns each one into a static pickup that does not expire.
 */
using UnityEngine;
using Cyrivan;
using Cyrivan.ItemDropNs;
using Cyrivan.DungeonModuleNs;
using Cyrivan.ModuleNs;
using Cyrivan.ScenarioNs;

public class HerbsSpawnPoint : SpawnPoint
{
    public int id;

    public bool isMatchToTerrain = false;

    // Use this for initialization
    void Start()
    {
        RandomDungeonHerbsConfInfo info = Module<DungeonConfCreator>.Self.RandomDungeonHerbsConfList.Find(m => m.ID == id);

        if (info == null)
        {
            Debug.LogError("找不到草药配置信息，请检查ID " + id);
            return;
        }

        if (!Module<VoxelDungeonManager>.Self.HasVoxelDungeonData(Module<ScenarioModule>.Self.CurScenarioNameForGeneration))
        {
            //param
            // .Time 最大存活时间
            // .Radius 范围
            // .Number 数量
            // .Drop_Group 掉落组ID
            // .Drop_Model_Path 模型路径
            // .autoPickDistance 自动拾取距离
            Spawn(info.Time, info.Radius, info.Number, info.Drop_Group, info.Drop_Model_Path, info.autoPickDistance);
        }
    }

    void OnDestroy()
    {

    }

    /// <summary>
    /// Arguments are read by position: index 1 is the range, 3 the drop group id, 4 the model path
    /// and 5 the auto-pick distance. Indexes 1, 2, 3 and 5 are unboxed, so they must arrive as
    /// exactly float, int, int and float.
    /// </summary>
    protected override GameObject Spawn_Internal(params object[] args)
    {
        object attached = args[0];
        float range = (float)args[1];
        int number = (int)args[2];
        int dropid = (int)args[3];
        string itemModelPath = args[4].ToString();
        float getItemRadius = (float)args[5];

        if (string.IsNullOrEmpty(itemModelPath))
            return null;

        int numberint = number.GetHashCode();

        int attachedint = attached.GetHashCode();

        Vector3 upPos = transform.position + Vector3.up * 100;

        Vector3 result;

        // With terrain matching, searches for a terrain point within range, starting 100 units
        // above this point. If none is found, the drop stays at that raised position.
        if (isMatchToTerrain)
        {
            if (!GameUtils.GetRandomTerrainPos(out result, upPos, range, 200))
            {
                Debug.LogWarning("terrain cant find:" + upPos);
                result = upPos;
            }
        }
        else
        {
            result = transform.position;
        }

        ItemDrop[] list = Module<ItemDropManager>.Self.DropItemListById(dropid, result, Module<ScenarioModule>.Self.CurScenarioNameForGeneration,
            getItemRadius, false, null, itemModelPath, false, 2f, true, 1);

        foreach (ItemDrop drop in list)
        {
            // Removing the Rigidbody means physics no longer moves the herb from where it was
            // dropped.
            Object.Destroy(drop.GetComponent<Rigidbody>());
            drop.SetAutoDisappear(false, 0);
            drop.SetPickable(true);
            ExecuteCallback(drop.gameObject);
            // mSpawnedGO ends up holding the last drop. The method itself returns null, so the
            // results are seen only through the callback and this field.
            mSpawnedGO = drop.gameObject;
        }

        return null;
    }
}
