/*
 * Builds a group of destructible items under this object from a JSON layout file, and keeps the
 * group's placement and each item's HP in a saved module. AddGroup takes a new id, records the
 * current placement in DynamicItemMgr and calls LoadGroup. LoadGroup restores the transform,
 * layout name and drop type from that record and then calls Load. Load spawns one child per layout
 * entry, skips items whose saved HP is 0 and attaches a T component to each remaining one. The
 * components report HP changes and removals through events, which this controller writes back to
 * the manager under its group id and the item's index.
 */
using System;
using UnityEngine;
using Cyrivan;
using System.IO;
using System.Collections.Generic;
using Cyrivan.Operate;
using CydaLin;
using Pelnorex.OutLineNs;
using Cyrivan.ArchiveNs;
using Cyrivan.ModuleNs;
using Cyrivan.Snap;
using Cyrivan.AimSystemNs;
using Cyrivan.EffectNs;
using Cyrivan.ClashDetectNs;
using Cyrivan.ClashNs;
using Cyrivan.TipsNs;
using Cyrivan.IndicatorNs;
using Cyrivan.FeatureNs;
using Cyrivan.ItemDropNs;
using Cyrivan.AudioNs;
using Cyrivan.Missions;
using ItemAsset;
using Cyrivan.ProjectileNs;
using Cyrivan.SkillNs;
using Cyrivan.BuffNs;
using Cyrivan.UISystemNs;

public abstract class DynamicItemCtr<T> : MonoBehaviour where T : DynamicItemTarget
{
    /// <summary>
    /// Raised with the group id when removing an item leaves at most one child under this
    /// controller.
    /// </summary>
    public System.Action<int> OnGroupDestroy;
    [SerializeField]
    string defaultConfigPath = "DefaultConfig";
    [SerializeField]
    private int dropType;


    [SerializeField]
    private bool debugBound;

    public string ConfigPath { get { return defaultConfigPath; } }

    public virtual string TypeName { get { return GetType().Name; } }


    public virtual string Tag { get { return "Untagged"; } }

    public int GroupId { get; private set; }

    string FilePath
    {
        get
        {
            // For example, TypeName "DStone" and config "DefaultConfig" resolve to the data path
            // plus PlaceItem/DStone/DefaultConfig.txt.
            var t = Path.Combine(Config.CccDataPath, "PlaceItem/" + TypeName);
            return t;
        }
    }

    string GetFilePath(string fileName)
    {
        return FilePath + "/" + fileName + ".txt";
    }

    bool IsEditorOrPlayring
    {
        get
        {
            // Always true, so Load always reads stored HP and attaches item components.
            return true;
        }

    }

    public virtual string GetPrefabPath()
    {
        return "Interactive/Stone";
    }

    public abstract PlaceItemData GetItemDataByNameAndGroup(string str, int group);

    public abstract void OnInit();

    [ExposeMethod]
    public int AddGroup()
    {         
        // The new id is registered with the current transform and settings before LoadGroup reads
        // that record back.
        GroupId = Module<DynamicItemMgr>.Self.GetNewGroupId();
        Module<DynamicItemMgr>.Self.AddGroup(GroupId, transform.position, transform.eulerAngles,defaultConfigPath,dropType);
        LoadGroup(GroupId);
        return GroupId;
    }

    [ExposeMethod]
    public bool LoadGroup(int id)
    {
        // GroupId is assigned before the record lookup, so a valid id with no record still
        // replaces it while returning false.
        if (Module<DynamicItemMgr>.Self.IsValidGroupId(id))
            GroupId = id;
        else return false;
        var cfg = Module<DynamicItemMgr>.Self.GetGroupPosAndRot(GroupId);
        if (cfg == null)
            return false;
        transform.position = cfg.pos;
        transform.eulerAngles = cfg.rot;
        defaultConfigPath = cfg.config;
        dropType = cfg.dropType;
        Load();
        return true;

    }

    void OnRemovedItem(int itemId)
    {
        // Storing 0 makes the next Load skip this item. The dying item is still a child when this
        // fires, so a count of one means it was the last.
        Module<DynamicItemMgr>.Self.ChangeItemHp(GroupId, itemId, 0);
        if (transform.childCount <= 1)
        {
            if (OnGroupDestroy != null)
                OnGroupDestroy(GroupId);
        }
    }

    [ExposeMethod]
    protected void Load()
    {

        if (IsEditorOrPlayring && string.IsNullOrEmpty(GetPrefabPath()))
            return;

        GameUtils.ClearChildren(gameObject);

        // File.ReadAllText throws if the layout file is missing, so an unknown config name ends
        // the load with an exception.
        var contents = File.ReadAllText(GetFilePath(defaultConfigPath));

        var config = JsonUtility.FromJson<PlaceConfig>(contents);

        if (config == null)
        {
            return;
        }

        int index = 0;

        foreach (var i in config.list)
        {
            // Indices are 1-based and advance before the prefab check, so an entry with a missing
            // prefab still uses up its index and later items keep their saved HP keys.
            index++;
            var prefab = Resources.Load<GameObject>(GetPrefabPath() + "/" + i.name);
            if (prefab == null)
            {
                Debug.LogError(i.name + " not exist");
                continue;
            }

            float hp = 0;
            if (IsEditorOrPlayring)
            {
                // A stored 0 marks a destroyed item, which is skipped; an unknown item yields
                // -999, which is neither 0 nor above 0, so it spawns at full HP.
                hp = Module<DynamicItemMgr>.Self.GetItemHp(GroupId, index);
                if (hp == 0)
                    continue;
            }

            var go = GameUtils.AddChild(gameObject, prefab, false);
            go.hideFlags = HideFlags.DontSave;
            GameUtils.SetAllChidTag(go.transform, Tag);
            go.transform.localPosition = i.pos;
            go.transform.localEulerAngles = i.rot;
            go.transform.localScale = i.scale;

            if (IsEditorOrPlayring)
            {
                // The layout's group value is passed as the second lookup argument.
                PlaceItemData data = GetItemDataByNameAndGroup(i.name, config.group);

                if (data == null)
                {
                    Debug.LogError("CAN NOT FOUND DATA IN TABLE [Place_Item] with name [" + i.name + "] group [" + config.group);
                    continue;
                }

                // Average of the three scale axes; a scale of (1, 2, 3) gives 2, which doubles the
                // table HP in SetData.
                var scale = (i.scale.x + i.scale.y + i.scale.z) / 3;
                

                var path = GetPrefabPath() + "/" + data.BoomPath;

                var d = go.AddComponent<T>();
                d.SetData(data, scale, i.height, path);
                d.SetItemId(index);
                d.OnHpChangeEvent += OnHpChange;
                d.OnRemovedItem += OnRemovedItem;
                // SetHp must follow SetData, which resets HP to the scaled maximum.
                if (hp > 0)
                {
                    d.SetHp(hp);
                }
            }
        }
    }

    void OnHpChange(int itemId, float curHp)
    {
        Module<DynamicItemMgr>.Self.ChangeItemHp(GroupId, itemId, curHp);
    }

    [ExposeMethod]
    public void RemoveGroup()
    {
        Module<DynamicItemMgr>.Self.RemoveGroup(GroupId);
    }

    
}


[Serializable]
public class DynamicItemConfig
{
    [SerializeField]
    public Vector3 pos;
    [SerializeField]
    public Vector3 rot;
    [SerializeField]
    public string config;
    [SerializeField]
    public int dropType;
}

public class DynamicItemMgr : ArchivableModule<DynamicItemMgr>
{
    int curVersion = DynamicConstants.CurVersion;

    DDictionary<int, int, float> itemDic;
    Dictionary<int, DynamicItemConfig> posDic;
    Cyrivan.IdGenerator idGenerator;

    public int GetNewGroupId()
    {
        return idGenerator.Fetch();
    }

    public bool IsValidGroupId(int id)
    {
        return idGenerator.IsValid(id);
    }

    protected override void OnLoad()
    {
        // The module starts with empty containers and a new id generator; Deserialize, when it
        // runs, replaces posDic and reads into the other two.
        itemDic = new DDictionary<int, int, float>();
        posDic = new Dictionary<int, DynamicItemConfig>();
        idGenerator = new Cyrivan.IdGenerator(0, 0, int.MaxValue);
        base.OnLoad();
    }

    protected override void OnInit()
    {
        base.OnInit();
    }

    protected override void Deserialize(BinaryReader r)
    {
        // Archives older than version 6, and data written by a newer module version, are not read,
        // so whatever state was already loaded stays.
        if (Singleton<Archive>.Self.Version < 6)
            return;
        int version = r.ReadInt32();
        if (version > curVersion)
            return;
        // Reads in Serialize's order: version, record count, key and JSON pairs, item HP table, id
        // generator; Add throws on a duplicate key.
        posDic = new Dictionary<int, DynamicItemConfig>();
        var num=r.ReadInt32();
        for (int i = 0; i < num; i++)
        {
            var k=r.ReadInt32();
            var v=r.ReadString();
            var config=JsonUtility.FromJson<DynamicItemConfig>(v);
            posDic.Add(k, config);
        }
        itemDic.Deserialize(r);
        idGenerator.Deserialize(r);
    }

    protected override void Serialize(BinaryWriter w)
    {
        w.Write(curVersion);
        if (posDic == null)
            w.Write(0);
        else
        {
            w.Write(posDic.Count);
            foreach (var i in posDic)
            {
                w.Write(i.Key);
                // Each record is stored as a JSON string after its int key.
                w.Write(JsonUtility.ToJson(i.Value));
            }
        }
        itemDic.Serialize(w);
        idGenerator.Serialize(w);

    }

    public void AddGroup(int id,Vector3 pos,Vector3 rot,string cfgPath,int dropType)
    {
        // An existing id keeps its first record; later calls with the same id are ignored.
        if (!posDic.ContainsKey(id))
            posDic.Add(id,new DynamicItemConfig{ pos=pos,rot=rot ,config=cfgPath,dropType=dropType});
    }

    public void AddItem(int group, int id, int hp)
    {
        if (itemDic.ContainsKey(group, id))
            itemDic[group, id] = hp;
        else
            itemDic.Add(group, id, hp);
    }

    public void RemoveGroup(int group)
    {
        posDic.Remove(group);
        // Drops the record and every item HP stored under the group.
        itemDic.RemoveKeys_1(group);
    }

    public void ClearAllGroup()
    {
        // Only item HP is cleared; group records and issued ids remain.
        itemDic.Clear();
    }

    public float GetItemHp(int group,int id)
    {
        if (itemDic.ContainsKey(group, id))
        {
            return itemDic[group, id];
        }
        // -999 means no stored HP; Load spawns such items at full health.
        return -999;
    }

    public void ChangeItemHp(int group,int id,float hp)
    {
        if (itemDic.ContainsKey(group,id))
            itemDic[group,id] = hp;
        else
            itemDic.Add(group,id, hp);
    }

    public bool ContainGroup(int group)
    {
        return posDic.ContainsKey(group);
    }

    public DynamicItemConfig GetGroupPosAndRot(int groupId)
    {
        if (posDic.ContainsKey(groupId))
            return posDic[groupId];
        return null;
    }
}
