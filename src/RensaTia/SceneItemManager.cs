/*
 * Tracks interactive scene objects as two linked collections, both keyed by a type plus an id. One
 * holds persistent SceneItemData records, which the base archivable module keeps per scenario; the
 * other holds the live SceneItem components that are spawned. Create spawns a prefab or item box,
 * and Register pairs it with an existing record or generates a new one. Most setters change the
 * live item when one is registered and otherwise write the value into the record, which Register
 * later hands to the item through InitFromData. Other helpers route mission-board calls, find the
 * creation part or board nearest the player, turn NPC creator marks into new items after a delay,
 * and answer bus-stop checks, while loading reads each record back with its type prefix and
 * respawns its prefab at once.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using Cyrivan;
using Cyrivan.MapNs;
using Cyrivan.ModuleNs;
using Cyrivan.ScenarioNs;
using Cyrivan.Missions;
using Cyrivan.ItemBoxNs;
using Pelnorex.OutLineNs;
using Cyrivan.ActorNs;

namespace RensaTia
{
    /// <summary>
    /// Reached elsewhere through Module&lt;SceneItemManager&gt;.Self. The base class keeps the
    /// per-scenario record list that Add, Remove and MoveToScenario change, and SerializeItem,
    /// DeserializeItem and DestroyItem are the per-record hooks it calls.
    /// </summary>
    [ModuleRequire(typeof(MissionManager))]
    public class SceneItemManager : ListScenarioObjectArchivableModule<SceneItemManager, SceneItemData>
    {
        // Data
        public int recordVersion;
        /// <summary>
        /// Cleared to null in OnInit; GetMissionBoard searches the live list rather than reading
        /// this field.
        /// </summary>
        public SceneItemMissionBoard curMissionBoard;

        /// <summary>
        /// Parent of every prefab spawned by the default branch of Create; created lazily by the
        /// root property and destroyed in OnInit.
        /// </summary>
        private Transform mRoot;
        /// <summary>
        /// Cache for the CreationSettings component on the root, filled on the first read of
        /// creationSettings.
        /// </summary>
        private CreationSettings m_creationSettings;

        /// <summary>
        /// Persistent records, normally one per type and id pair. A record may exist with no
        /// spawned object, which is why setters fall back to it. Searches test both m_type and m_id
        /// because ids repeat across types.
        /// </summary>
        private List<SceneItemData> m_DataList = new List<SceneItemData>();
        /// <summary>
        /// Live SceneItem components that have passed through Register; entries leave through
        /// UnRegister, DeleteSceneItem and OnRealDestroyItem.
        /// </summary>
        private List<SceneItem> m_scenItemList = new List<SceneItem>();

        /// <summary>
        /// Raised by InteractItem with the type and id after the existence diagnostics.
        /// </summary>
        public Action<SceneItemType, int> OnActSceneItem;
        public Action<int> PutOnBlueprint;
        /// <summary>
        /// Raised at the end of CreateSceneItemResult with the new item's type cast to int, the
        /// shared id and the creator id, which is the actor's id or -2 when no actor was given.
        /// </summary>
        public Action<int, int, int> OnCreateSceneItem;

        /// <summary>
        /// Module reset: drops the spawned root with all its children and empties both lists, the
        /// version and the board field.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();
            // DestroyImmediate rather than Destroy, so mRoot already compares equal to null when
            // root is next read in the same frame, and a fresh root gets instantiated.
            if (mRoot != null)
                UnityEngine.Object.DestroyImmediate(mRoot.gameObject);

            m_DataList = new List<SceneItemData>();
			recordVersion = 0;

            m_scenItemList = new List<SceneItem>();
            curMissionBoard = null;
        }

        /// <summary>
        /// Loads the static tables used by book items, broken stuff and creation data; OnRelease
        /// clears the same three, so the two must stay paired.
        /// </summary>
        protected override void OnLoad()
        {
            base.OnLoad();

            SceneItemBookItem.LoadDataBase();
            SceneItemBrokenStuff.LoadDataBase();
            CreationRefData.LoadDataBase();
        }

        protected override void OnRelease()
        {
            base.OnRelease();

            SceneItemBookItem.ClearData();
            SceneItemBrokenStuff.ClearData();
            CreationRefData.ClearData();
        }

        /// <summary>
        /// Lazily instantiates the SceneItemRoot prefab under TransRoot.self at local origin when
        /// first needed, and again after OnInit destroys it. It logs and returns null when the
        /// prefab cannot be loaded.
        /// </summary>
        private Transform root
        {
            get
            {
                if (mRoot == null)
                {
                    GameObject slItemRoot = Resources.Load<GameObject>("Mission/SceneItemRoot");
                    if(slItemRoot == null)
                    {
                        Debug.LogError("SceneItemManager create：path no prefab! Mission/SceneItemRoot");
                        return null;
                    }

                    mRoot = UnityEngine.Object.Instantiate(slItemRoot).transform;
                    mRoot.parent = TransRoot.self.transform;
                    mRoot.localPosition = Vector3.zero;
                }
                return mRoot;
            }
        }
        /// <summary>
        /// Looks the component up on the root on every read instead of caching it.
        /// </summary>
        private SceneItemRoot sceneItemRoot
        {
            get
            {
                return root.gameObject.GetComponent<SceneItemRoot>();
            }
        }
        public CreationSettings creationSettings
        {
            get
            {
                // Under Unity's rules a destroyed component compares equal to null, so after
                // OnInit destroys the root the next read fetches the component from the new root.
                if (m_creationSettings == null)
                {
                    m_creationSettings = root.gameObject.GetComponent<CreationSettings>();
                }
                return m_creationSettings;
            }
        }

        /// <summary>
        /// Spawns one scene item and registers it. It returns null when a record with this type and
        /// id already exists, when the prefab or the SceneItem component is missing, or when the
        /// item box could not be made. The duplicate test is skipped when initFromData is set, as
        /// the load path does, because there the record is added first.
        /// </summary>
        public SceneItem Create(SceneItemType sceneItemType, int id, string path, string sceneName, Vector3 pos, Vector3 rot, string extraParams, bool initFromData = false )
        {
            SceneItem item = null;

            // With logType true, CheckExist logs an error for the duplicate, so creating the same
            // type and id twice is reported and ignored.
            if (!initFromData && CheckExist(sceneItemType, id, true))
            {
                return item;
            }

            switch (sceneItemType)
            {
                // Rubbish is spawned through ItemBoxModule, which positions it itself. extraParams
                // must hold an integer item id, since int.Parse throws otherwise; for example,
                // "12" gives 12.
                case SceneItemType.Rubbish:
                    int ItemID = int.Parse(extraParams);
                    ItemBox box = Cyrivan.ModuleNs.Module<Cyrivan.ItemBoxNs.ItemBoxModule>.Self.Create(path, ItemID, sceneName, pos, rot, false);
                    if (box != null)
                    {
                        item = box.gameObject.GetComponent<SceneItem>();
                        if (item == null)
                        {
                            Debug.LogError("sceneItem script null! " + path);
                            return null;
                        }

                        item.SetId(id);
                        // Suffixing the id keeps GameObject names distinct; for example, Box with
                        // id 7 becomes Box_7.
                        box.gameObject.name = box.gameObject.name + "_" + item.ID;
                        item.PrefabPath = path;
                        item.Type = sceneItemType;
                        item.SceneName = sceneName;
                        item.ExtraParams = extraParams;
                        // Registered without underControl, so the record takes its position and
                        // rotation from the box and stores no refSceneItem link.
                        Cyrivan.ModuleNs.Module<SceneItemManager>.Self.Register(item, sceneName);
                    }
                    break;

                // normal from resource
                default:
                    // Any other type loads the prefab by path, spawns it at pos with rot read as
                    // Euler angles, and parents it under root.
                    GameObject go = Resources.Load<GameObject>(path);
                    if(go == null)
                    {
                        Debug.LogError("SceneItemManager create：path no prefab! " + path);
                        return null;
                    }

                    GameObject _gameObject = GameObject.Instantiate<GameObject> (go, pos, Quaternion.Euler(rot));
                    _gameObject.transform.parent = root;
                    item = _gameObject.GetComponent<SceneItem> ();
                    if (item == null)
                    {
                        Debug.LogError("sceneItem script null! " + path);
                        return null;
                    }

                    item.SetId(id);
                    _gameObject.name = go.name + "_" + item.ID;
                    item.PrefabPath = path;
                    item.Type = sceneItemType;
                    item.SceneName = sceneName;
                    item.ExtraParams = extraParams;
                    // underControl true keeps the record's own pos and rot and points its
                    // refSceneItem at this item.
                    Register(item, sceneName, true);
                    break;
            }

            return item;
        }

       /// <summary>
       /// Adds an item to the live list; a second call with the same object does nothing. It pairs
       /// the item with the record of the same type and id, or generates one through GenData,
       /// stores it in m_DataList and adds it to the base list under sceneName.
       /// </summary>
       public void Register(SceneItem item, string sceneName = null, bool underControl = false)
       {
            if (!m_scenItemList.Contains(item))
            {
                m_scenItemList.Add(item);

                SceneItemData data = m_DataList.Find(it => it.m_id == item.ID && it.m_type == item.m_type);
                if (data != null)
                {
                    // Items not spawned by this manager (underControl false) report their own
                    // placement. That placement overwrites the record before InitFromData applies
                    // the rest of the record back to the item.
                    if (!underControl)
                    {
                        data.m_pos = item.Pos;
                        data.m_rot = item.Rot;
                    }
                    // Values written to a record while no object existed, such as interact,
                    // indicator, icon type or the direct-action flags, reach the item here once it
                    // appears.
                    item.InitFromData(data);
                    if (underControl)
                    {
                        data.refSceneItem = item;
                    }
                }
                else
                {
                    SceneItemData sdata = item.GenData();
                    m_DataList.Add(sdata);
                    if (underControl)
                    {
                        sdata.refSceneItem = item;
                    }

                    // Without a scene name the new record stays only in m_DataList and is not
                    // handed to the base list.
                    if (sceneName != null && sceneName != string.Empty)
                    {
                        Add(sdata, sceneName, true);
                    }
                    else
                    {
                        Debug.LogError("sceneName is null！ " + item);
                    }
                }

                // Runs in both branches, so a Rubbish box reports its final destruction back to
                // OnRealDestroy.
                BindRealDestroyEvent(item);
            }
	    }

        /// <summary>
        /// Drops only the live entry; the record stays, so a later Register of an item with the
        /// same type and id picks it up again.
        /// </summary>
        public void UnRegister(SceneItem item)
        {
            if (m_scenItemList.Contains(item))
            {
                m_scenItemList.Remove(item);
            }
        }

        /// <summary>
        /// Reapplies a record to every live item with its type and id. More than one match is
        /// logged, but all matches are updated.
        /// </summary>
        public void InitItem(SceneItemData data)
        {
            List<SceneItem> items = m_scenItemList.FindAll(it => it.m_type == data.m_type && it.ID == data.m_id);
            if (items != null && items.Count > 0)
            {
                if (items.Count > 1)
                {
                    Debug.Log("InitItem|more than one SceneItem: type=" + data.m_type + " Id=" + data.m_id);
                }

                foreach (SceneItem one in items)
                {
                    one.InitFromData(data);
                }
            }
        }

        /// <summary>
        /// Returns the first live match or null; records without a spawned item are not considered.
        /// </summary>
        public SceneItem GetSceneItem(SceneItemType type, int id)
        {
            SceneItem item = m_scenItemList.Find(it => it.m_type == type && it.ID == id);

            return item;
        }

        /// <summary>
        /// Moves an item, live or record-only, to a new position, rotation and scene. For a live
        /// item, the record reached through item.data is moved in the base list before SceneName
        /// changes; otherwise the record itself is updated.
        /// </summary>
        public void SetPosRot(SceneItemType type, int id, string sceneName, Vector3 pos, Vector3 rot)
        {
            // Both checks are diagnostics only. CheckExist with false logs when no record exists,
            // and CheckItemCount logs duplicates; neither stops the call, and the other setters
            // use them the same way.
            CheckExist(type, id, false);
            CheckItemCount(type, id);

            SceneItem item = m_scenItemList.Find(it => it.m_type == type && it.ID == id);
            if (item != null)
            {
                item.Pos = pos;
                item.Rot = rot;
                MoveToScenario(item.data, sceneName, pos);
                item.SceneName = sceneName;
            }
            else
            {
                SceneItemData data = m_DataList.Find(it => it.m_type == type && it.m_id == id);
                if (data != null)
                {
                    data.m_pos = pos;
                    MoveToScenario(data, sceneName, pos);
                    data.m_rot = rot;
                    data.m_sceneName = sceneName;
                }
            }
        }

        /// <summary>
        /// An id of -1 applies the flag to every record of the type; any other id applies it to
        /// that one item.
        /// </summary>
        public void SetItemInteract(SceneItemType type, int id, bool interact)
        {
            if (id == -1)
            {
                SetTypeItemInteract(type, interact);
            }
            else
            {
                SetOneItemInteract(type, id, interact);
            }
        }

        private void SetOneItemInteract(SceneItemType type, int id, bool interact)
        {
            CheckExist(type, id, false);
            CheckItemCount(type, id);

            SceneItem item = m_scenItemList.Find(it => it.m_type == type && it.ID == id);
            if (item != null)
            {
                item.SetInteract(interact);
            }
            else
            {
                SceneItemData data = m_DataList.Find(it => it.m_type == type && it.m_id == id);
                if (data != null)
                {
                    data.m_canInteract = interact;
                }
            }
        }

        /// <summary>
        /// Walks records, not live items, so a spawned item with no record is skipped; each id
        /// still goes through SetOneItemInteract, which prefers the live item. FindAll returns a
        /// new list, so the loop is not disturbed by what each call changes.
        /// </summary>
        private void SetTypeItemInteract(SceneItemType type, bool interact)
        {
            List<SceneItemData> items = m_DataList.FindAll(it => it.m_type == type);
            if (items.Count > 0)
            {
                foreach(SceneItemData one in items)
                {
                    SetOneItemInteract(type, one.m_id, interact);
                }
            }
        }

        /// <summary>
        /// The temporary lock exists only on live items; when nothing is spawned, the value is
        /// dropped. CanUseSceneItem and the NPC use methods refuse locked items.
        /// </summary>
        public void SetItemInteractTempLock(SceneItemType type, int id, bool interactLock)
        {
            CheckExist(type, id, false);
            CheckItemCount(type, id);

            SceneItem item = m_scenItemList.Find(it => it.m_type == type && it.ID == id);
            if (item != null)
            {
                item.InteractTempLock = interactLock;
            }
        }

        /// <summary>
        /// Follows the same pattern as the other setters: the live item first, otherwise the
        /// record's flag, which Register applies later.
        /// </summary>
        public void SetItemShowIndicator(SceneItemType type, int id, bool show)
        {
            CheckExist(type, id, false);
            CheckItemCount(type, id);

            SceneItem item = m_scenItemList.Find(it => it.m_type == type && it.ID == id);
            if (item != null)
            {
                item.ShowIndicator(show);
            }
            else
            {
                SceneItemData data = m_DataList.Find(it => it.m_type == type && it.m_id == id);
                if (data != null)
                {
                    data.m_EnableIndicator = show;
                }
            }
        }

        /// <summary>
        /// iconType is cast straight to MissionIconType, so callers pass the enum's integer value.
        /// </summary>
        public void SetIconType(SceneItemType type, int id, int iconType)
        {
            CheckExist(type, id, false);
            CheckItemCount(type, id);

            SceneItem item = m_scenItemList.Find(it => it.m_type == type && it.ID == id);
            if (item != null)
            {
                item.SetIndicator((MissionIconType)iconType);
            }
            else
            {
                SceneItemData data = m_DataList.Find(it => it.m_type == type && it.m_id == id);
                if (data != null)
                {
                    data.m_IconType = (MissionIconType)iconType;
                }
            }
        }

        /// <summary>
        /// Actions run only on a spawned item; when only a record exists, the call has no effect.
        /// DoSceneItemAction below behaves the same.
        /// </summary>
        public void DoItemAction(SceneItemType type, int id)
        {
            CheckExist(type, id, false);
            CheckItemCount(type, id);

            SceneItem item = m_scenItemList.Find(it => it.m_type == type && it.ID == id);
            if (item != null)
            {
                item.DoItemAction();
            }
        }

        public void DoSceneItemAction(SceneItemType type, int id)
        {
            CheckExist(type, id, false);
            CheckItemCount(type, id);

            SceneItem item = m_scenItemList.Find(it => it.m_type == type && it.ID == id);
            if (item != null)
            {
                item.DoSceneItemAction();
            }
        }

        /// <summary>
        /// Stores the direct-action flag on the live item, or on the record for items not yet
        /// spawned.
        /// </summary>
        public void SetDoActionDirectly(SceneItemType type, int id, bool doIt)
        {
            CheckExist(type, id, false);
            CheckItemCount(type, id);

            SceneItem item = m_scenItemList.Find(it => it.m_type == type && it.ID == id);
            if (item != null)
            {
                item.SetDoActionDirectly(doIt);
            }
            else
            {
                SceneItemData data = m_DataList.Find(it => it.m_type == type && it.m_id == id);
                if (data != null)
                {
                    data.m_doActionDirectly = doIt;
                }
            }
        }

        public void SetDoSelfActionDirectly(SceneItemType type, int id, bool doIt)
        {
            CheckExist(type, id, false);
            CheckItemCount(type, id);

            SceneItem item = m_scenItemList.Find(it => it.m_type == type && it.ID == id);
            if (item != null)
            {
                item.SetDoSelfActionDirectly(doIt);
            }
            else
            {
                SceneItemData data = m_DataList.Find(it => it.m_type == type && it.m_id == id);
                if (data != null)
                {
                    data.m_doSelfActionDirectly = doIt;
                }
            }
        }

        /// <summary>
        /// Removes an item completely: the live object if there is one, and the record from both
        /// m_DataList and the base list. It returns true only when a record was found, so a spawned
        /// item without a record is destroyed but reported as false.
        /// </summary>
        public bool DeleteSceneItem(SceneItemType type, int id)
        {
            CheckItemCount(type, id);

            SceneItem item = m_scenItemList.Find(it => it.m_type == type && it.ID == id);
            if (item != null)
            {
                this.m_scenItemList.Remove(item);
                // Deactivating first hides the object at once, since Destroy takes effect only at
                // the end of the frame.
                item.gameObject.SetActive(false);
                UnityEngine.Object.Destroy(item.gameObject);
            }

            SceneItemData data = m_DataList.Find(it => it.m_type == type && it.m_id == id);
            if (data != null)
            {
                m_DataList.Remove(data);
                Remove(data);
                return true;
            }
            return false;
        }


        /// <summary>
        /// Runs the existence diagnostics and then notifies OnActSceneItem listeners; nothing on
        /// the item itself is changed here.
        /// </summary>
        public void InteractItem(SceneItemType type, int id)
        {
            CheckExist(type, id, false);
            CheckItemCount(type, id);

            if (OnActSceneItem != null)
            {
                OnActSceneItem(type, id);
            }
        }

        /// <summary>
        /// An id of -1 applies to every record of the type. The mission methods below pass
        /// addOrRemove 0 when adding a mission and 1 when removing one, with hoverInfoType 1 and
        /// the mission's InstanceID as infoId.
        /// </summary>
        public void AddOrRemoveIconStack(SceneItemType type, int id, int addOrRemove, int hoverInfoType, int infoId)
        {
            if (id == -1)
            {
                AddOrRemoveTypeIconStack(type, addOrRemove, hoverInfoType, infoId);
            }
            else
            {
                AddOrRemoveOneIconStack(type, id, addOrRemove, hoverInfoType, infoId);
            }
        }

        private void AddOrRemoveOneIconStack(SceneItemType type, int id, int addOrRemove, int hoverInfoType, int infoId)
        {
            CheckExist(type, id, false);
            CheckItemCount(type, id);

            SceneItem item = m_scenItemList.Find(it => it.m_type == type && it.ID == id);
            if (item != null)
            {
                item.AddOrRemoveIconStack(addOrRemove, hoverInfoType, infoId);
            }
            else
            {
                SceneItemData data = m_DataList.Find(it => it.m_type == type && it.m_id == id);
                if (data != null)
                {
                    data.AddOrRemoveIconStack(addOrRemove, hoverInfoType, infoId);
                }
            }
        }

        /// <summary>
        /// Like SetTypeItemInteract: it iterates a copy of the matching records and routes each id
        /// through the single-item path, which prefers the live item.
        /// </summary>
        private void AddOrRemoveTypeIconStack(SceneItemType type, int addOrRemove, int hoverInfoType, int infoId)
        {
            List<SceneItemData> items = m_DataList.FindAll(it => it.m_type == type);
            if (items.Count > 0)
            {
                foreach (SceneItemData one in items)
                {
                    AddOrRemoveOneIconStack(type, one.m_id, addOrRemove, hoverInfoType, infoId);
                }
            }
        }

        public void PlayAnimation(SceneItemType type, int id)
        {
            SceneItem item = m_scenItemList.Find(it => it.m_type == type && it.ID == id);
            if (item != null)
            {
            }
        }

        /// <summary>
        /// Acts only when the live item is a SceneItemBookItem or the record is a
        /// SceneItemBookItemData; other types are ignored without a log.
        /// </summary>
        public void SetBookItemId(SceneItemType m_Type, int id, int bookItemId)
        {
            CheckExist(m_Type, id, false);
            CheckItemCount(m_Type, id);

            SceneItem item = m_scenItemList.Find(it => it.m_type == m_Type && it.ID == id);
            if (item != null)
            {
                SceneItemBookItem bookItem = item as SceneItemBookItem;
                if (bookItem != null)
                {
                    bookItem.SetBookItemId(bookItemId);
                }
            }
            else
            {
                SceneItemData data = m_DataList.Find(it => it.m_type == m_Type && it.m_id == id);
                if (data != null)
                {
                    SceneItemBookItemData bookItem = data as SceneItemBookItemData;
                    if (bookItem != null)
                    {
                        bookItem.m_bookItemId = bookItemId;
                    }
                }
            }
        }

        /// <summary>
        /// For a MissionBoard, the mission is added to the board with this id, live first and
        /// record otherwise, with no random source on the live path. For any other type, only an
        /// icon-stack entry for the mission's InstanceID is added.
        /// </summary>
        public void AddMissionToSceneItem(SceneItemType type, int id, Mission m)
        {
            if (type == SceneItemType.MissionBoard)
            {
                SceneItem item = m_scenItemList.Find(it => it.m_type == type && it.ID == id);
                if (item != null)
                {
                    SceneItemMissionBoard missionBoardItem = item as SceneItemMissionBoard;
                    missionBoardItem.AddMission(m, null);
                }
                else
                {
                    SceneItemData data = m_DataList.Find(it => it.m_type == type && it.m_id == id);
                    if (data != null)
                    {
                        SceneItemMissionBoardData missionBoardItem = data as SceneItemMissionBoardData;
                        missionBoardItem.AddMission(m);
                    }
                }
            }
            else
            {
                AddOrRemoveIconStack(type, id, 0, 1, m.InstanceID);
            }
        }

        public void AddMissionToSceneItem()
        {
        }

        /// <summary>
        /// Uses the first mission board found, live before record, ignoring ids. It points the
        /// mission's receiveSceneItem at that board and reuses the existing identity object when
        /// there is one. rand reaches only the live board's AddMission, and with no board anywhere
        /// the mission is left unchanged.
        /// </summary>
        public void AddMissionToMissionBoard(Mission m, System.Random rand = null)
        {
            SceneItem item = m_scenItemList.Find(it => it.m_type == SceneItemType.MissionBoard);
            if (item != null)
            {
                SceneItemMissionBoard missionBoardItem = item as SceneItemMissionBoard;
                missionBoardItem.AddMission(m, rand);

                if (m.receiveSceneItem != null)
                {
                    m.receiveSceneItem.id = missionBoardItem.ID;
                    m.receiveSceneItem.type = missionBoardItem.Type;
                }
                else
                {
                    m.receiveSceneItem = new SceneItemIdentity(missionBoardItem.Type, missionBoardItem.ID);
                }
            }
            else
            {
                SceneItemData data = m_DataList.Find(it => it.m_type == SceneItemType.MissionBoard);
                if (data != null)
                {
                    SceneItemMissionBoardData missionBoardItem = data as SceneItemMissionBoardData;
                    missionBoardItem.AddMission(m);

                    if (m.receiveSceneItem != null)
                    {
                        m.receiveSceneItem.id = data.m_id;
                        m.receiveSceneItem.type = data.m_type;
                    }
                    else
                    {
                        m.receiveSceneItem = new SceneItemIdentity(data.m_type, data.m_id);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first live mission board, or null when none is spawned.
        /// </summary>
        public SceneItemMissionBoard GetMissionBoard()
        {
            SceneItem item = m_scenItemList.Find(it => it.m_type == SceneItemType.MissionBoard);
            if (item != null)
            {
                SceneItemMissionBoard missionBoardItem = item as SceneItemMissionBoard;
                return missionBoardItem;
            }

            return null;
        }

        /// <summary>
        /// For a MissionBoard, this call has no effect; RemoveMissionIndexFromSceneItem covers
        /// boards. Other types drop the mission's icon-stack entry.
        /// </summary>
        public void RemoveMissionFromSceneItem(SceneItemType type, int id, Mission m)
        {
            if (type == SceneItemType.MissionBoard)
            {
            }
            else
            {
                AddOrRemoveIconStack(type, id, 1, 1, m.InstanceID);
            }
        }

        /// <summary>
        /// The board path removes the mission's index from the board with this id, live first and
        /// record otherwise. Other types drop the icon-stack entry as in
        /// RemoveMissionFromSceneItem.
        /// </summary>
        public void RemoveMissionIndexFromSceneItem(SceneItemType type, int id, Mission m)
        {
            if (type == SceneItemType.MissionBoard)
            {
                SceneItem item = m_scenItemList.Find(it => it.m_type == type && it.ID == id);
                if (item != null)
                {
                    SceneItemMissionBoard missionBoardItem = item as SceneItemMissionBoard;
                    missionBoardItem.RemoveMissionIndex(m);
                }
                else
                {
                    SceneItemData data = m_DataList.Find(it => it.m_type == type && it.m_id == id);
                    if (data != null)
                    {
                        SceneItemMissionBoardData missionBoardItem = data as SceneItemMissionBoardData;
                        missionBoardItem.RemoveMissionIndex(m);
                    }

                }
            }
            else
            {
                AddOrRemoveIconStack(type, id, 1, 1, m.InstanceID);
            }
        }

        /// <summary>
        /// NPC removal queries go to the first board, live or record, and return false when there
        /// is no board at all.
        /// </summary>
        public bool CanNpcRemoveOrderMission()
        {
            SceneItem item = m_scenItemList.Find(it => it.m_type == SceneItemType.MissionBoard);
            if (item != null)
            {
                SceneItemMissionBoard missionBoardItem = item as SceneItemMissionBoard;
                return missionBoardItem.CanNpcRemoveOrderMission();
            }
            else
            {
                SceneItemData data = m_DataList.Find(it => it.m_type == SceneItemType.MissionBoard);
                if (data != null)
                {
                    SceneItemMissionBoardData missionBoardItem = data as SceneItemMissionBoardData;
                    return missionBoardItem.CanNpcRemoveOrderMission();
                }
            }
            return false;
        }
        /// <summary>
        /// Removes count order missions through the first board found, live or record; with no
        /// board, nothing happens. Unlike the specified-mission variant, no permission check runs
        /// first.
        /// </summary>
        public void NpcRemoveOrderMissionFromBoard(int count = 1)
        {
            SceneItem item = m_scenItemList.Find(it => it.m_type == SceneItemType.MissionBoard);
            if (item != null)
            {
                SceneItemMissionBoard missionBoardItem = item as SceneItemMissionBoard;
                missionBoardItem.NpcRemoveOrderMission(count);
            }
            else
            {
                SceneItemData data = m_DataList.Find(it => it.m_type == SceneItemType.MissionBoard);
                if (data != null)
                {
                    SceneItemMissionBoardData missionBoardItem = data as SceneItemMissionBoardData;
                    missionBoardItem.NpcRemoveOrderMission(count);
                }
            }
        }

        /// <summary>
        /// Asks the first board whether this mission may still be removed today; returns false when
        /// there is no board.
        /// </summary>
        public bool CanNpcRemoveSpecifiedMission(int missionId)
        {
            SceneItem item = m_scenItemList.Find(it => it.m_type == SceneItemType.MissionBoard);
            if (item != null)
            {
                SceneItemMissionBoard missionBoardItem = item as SceneItemMissionBoard;
                return missionBoardItem.CanNpcRemoveSpecifiedMissionToday(missionId);
            }
            else
            {
                SceneItemData data = m_DataList.Find(it => it.m_type == SceneItemType.MissionBoard);
                if (data != null)
                {
                    SceneItemMissionBoardData missionBoardItem = data as SceneItemMissionBoardData;
                    return missionBoardItem.CanNpcRemoveSpecifiedMissionToday(missionId);
                }
            }

            return false;
        }

        /// <summary>
        /// Guarded by CanNpcRemoveSpecifiedMission, so a refused check makes the call a no-op.
        /// Otherwise it reaches the same board the check used, since both search in the same order.
        /// </summary>
        public void NpcRemoveSpecifiedMission(int missionId, int count = 1)
        {
            if (!CanNpcRemoveSpecifiedMission(missionId))
            {
                return;
            }

            SceneItem item = m_scenItemList.Find(it => it.m_type == SceneItemType.MissionBoard);
            if (item != null)
            {
                SceneItemMissionBoard missionBoardItem = item as SceneItemMissionBoard;
                missionBoardItem.NpcRemoveSpecifiedMission(missionId, count);
            }
            else
            {
                SceneItemData data = m_DataList.Find(it => it.m_type == SceneItemType.MissionBoard);
                if (data != null)
                {
                    SceneItemMissionBoardData missionBoardItem = data as SceneItemMissionBoardData;
                    missionBoardItem.NpcRemoveSpecifiedMission(missionId, count);
                }
            }
        }

        /// <summary>
        /// Unlike NpcRemoveSpecifiedMission, no permission check is made before removing.
        /// </summary>
        public void ActionRemoveSpecifiedOrderMission(int missionId, int count = 1)
        {
            SceneItem item = m_scenItemList.Find(it => it.m_type == SceneItemType.MissionBoard);
            if (item != null)
            {
                SceneItemMissionBoard missionBoardItem = item as SceneItemMissionBoard;
                missionBoardItem.ActionRemoveSpecifiedMission(missionId, count);
            }
            else
            {
                SceneItemData data = m_DataList.Find(it => it.m_type == SceneItemType.MissionBoard);
                if (data != null)
                {
                    SceneItemMissionBoardData missionBoardItem = data as SceneItemMissionBoardData;
                    missionBoardItem.ActionRemoveSpecifiedMission(missionId, count);
                }
            }
        }

        /// <summary>
        /// Only a spawned board is asked; when the board exists only as a record, this returns
        /// false.
        /// </summary>
        public bool HasOrderMission(int missionId)
        {
            SceneItem item = m_scenItemList.Find(it => it.m_type == SceneItemType.MissionBoard);
            if (item != null)
            {
                SceneItemMissionBoard missionBoardItem = item as SceneItemMissionBoard;
                return missionBoardItem.HasOrderMission(missionId);
            }
            return false;
        }

        /// <summary>
        /// Runs the live board's day-start refresh on demand.
        /// </summary>
        public void TestClearMissionBoard()
        {
            SceneItem item = m_scenItemList.Find(it => it.m_type == SceneItemType.MissionBoard);
            if (item != null)
            {
                SceneItemMissionBoard missionBoardItem = item as SceneItemMissionBoard;
                missionBoardItem.DayBeginRefresh();
            }
        }

        #region Creation

        /// <summary>
        /// Static flag, shared by all instances, recording whether an outline was last placed on a
        /// part. It makes HideOutline run once when no part is near anymore, instead of on every
        /// call.
        /// </summary>
        static bool isPartTargeted = false;
        /// <summary>
        /// Finds the creation part nearest the player across all live creations and moves the
        /// outline effect to it. Each creation picks its own nearest part, and those candidates are
        /// then compared with MathUtils.IsNearerPos against the player's GamePos.
        /// </summary>
        public CreationPart GetNearbyCreationPart()
        {
            CreationPart nearstPart = null;
            // 1. 获得 所有 CreationItem
            for (int i = 0; i < m_scenItemList.Count; ++i)
            {
                SceneItem curItem = m_scenItemList[i];
                if (curItem.Type == SceneItemType.Creation)
                {
                    SceneItemCreation creation = curItem as SceneItemCreation;
                    if (creation != null)
                    {
                        // 2. 获得 每个CreationItem 里最近的 CreationPart
                        CreationPart nearestPart1 = creation.GetNearestObj ();
                        if (nearestPart1 != null)
                        {
                            // 3. 将 所有 最近的CreationPart 进行比较,得到 最近 的
                            if (nearstPart == null)
                            {
                                nearstPart = nearestPart1;
                            }
                            else if (MathUtils.IsNearerPos(Cyrivan.ModuleNs.Module<Player>.Self.GamePos, nearestPart1.transform.position, nearstPart.transform.position))
                            {
                                nearstPart = nearestPart1;
                            }
                        }
                    }
                }
            }
            // On each hit, the outline set is cleared and rebuilt with only this part's
            // ShowGameObject, so one part at a time is outlined.
            if (nearstPart != null)
            {
                isPartTargeted = true;
                OutLineEffectCtr.HideOutline();
                OutLineEffectCtr.AddOutLine(nearstPart.ShowGameObject, false);
                OutLineEffectCtr.ShowOutline();
            }
            else
            {
                if (isPartTargeted)
                {
                    isPartTargeted = false;
                    OutLineEffectCtr.HideOutline();
                }
            }
            return nearstPart;
        }

        /// <summary>
        /// Considers only boards whose IsNearPlayer is true and keeps the one nearest the player;
        /// returns null when none is near. No outline is changed here.
        /// </summary>
        public SceneItemCreationBoard GetNearbyCreationBoard()
        {
            SceneItemCreationBoard nearstCreationBoard = null;
            // 1. 获得 所有 CreationBoard
            for (int i = 0; i < m_scenItemList.Count; ++i)
            {
                SceneItem curItem = m_scenItemList[i];
                if (curItem.Type == SceneItemType.CreationBoard)
                {
                    SceneItemCreationBoard creationBoard = curItem as SceneItemCreationBoard;
                    if (creationBoard != null && creationBoard.IsNearPlayer)
                    {
                        // 2. 将 所有 最近的creationBoard 进行比较,得到 最近 的
                        if (nearstCreationBoard == null)
                        {
                            nearstCreationBoard = creationBoard;
                        }
                        else if (MathUtils.IsNearerPos(Cyrivan.ModuleNs.Module<Player>.Self.GamePos, creationBoard.transform.position, nearstCreationBoard.transform.position))
                        {
                            nearstCreationBoard = creationBoard;
                        }
                    }
                }
            }
            return nearstCreationBoard;
        }

        /// <summary>
        /// Returns the first live Creation with this id. If that object is not a SceneItemCreation,
        /// the error is logged, the search stops and null is returned, even if another match
        /// follows.
        /// </summary>
        public SceneItemCreation GetCreationItem(int id)
        {
            SceneItemCreation item = null;

            foreach (SceneItem one in m_scenItemList)
            {
                if (one.Type == SceneItemType.Creation && one.ID == id)
                {
                    SceneItemCreation creation = one as SceneItemCreation;
                    if (creation == null)
                    {
                        Debug.LogError("CreationType not creation! id = " + one.ID + " name=" + one.name );
                    }
                    item = creation;
                    break;
                }
            }

            return item;
        }

        /// <summary>
        /// Here the cast is tested before the id, so an object of the wrong class is skipped
        /// silently and the search goes on.
        /// </summary>
        public SceneItemCreationBoard GetCreationBoard(int id)
        {
            SceneItemCreationBoard board = null;
            foreach (SceneItem one in m_scenItemList)
            {
                if (one.Type == SceneItemType.CreationBoard)
                {
                    SceneItemCreationBoard cBoard = one as SceneItemCreationBoard;

                    if (cBoard != null && cBoard.ID == id)
                    {
                        board = cBoard;
                        break;
                    }
                }
            }
            return board;
        }
        #endregion
        

        #region TransferTarget
        /// <summary>
        /// Takes one item 2050001 out of the player's bag, then spawns a TransferTarget at the
        /// player's position and facing in the current scenario, using the next free id.
        /// </summary>
        public void CreateTransferTarget()
        {
            Module<Player>.Self.bag.RemoveItemHandFirst(2050001, 1);
            Module<SceneItemManager>.Self.Create(SceneItemType.TransferTarget, GenTransferTargetId(), "Mission/SceneItem_TransferTarget", Module<ScenarioModule>.Self.CurrentScenarioName, Module<Player>.Self.GamePos, Module<Player>.Self.GameRot.eulerAngles, string.Empty);
        }

        /// <summary>
        /// Returns one more than the highest live TransferTarget id, or 0 when there is none. For
        /// example, live ids 0, 4, 2 give id 1 after 0 and 5 after 4; 2 is below 5, so the result
        /// is 5.
        /// </summary>
        private int GenTransferTargetId()
        {
            int id = 0;
            foreach(SceneItem one in m_scenItemList)
            {
                if (one.Type == SceneItemType.TransferTarget && one.ID >= id)
                {
                    id = one.ID + 1;
                }
            }

            return id;
        }

        /// <summary>
        /// Acts only when iMap is a SceneItemTransfer_IMap with a scene item attached; otherwise it
        /// does nothing.
        /// </summary>
        public void TransferToMapIcon(IMap iMap)
        {
            SceneItemTransfer_IMap transMap = iMap as SceneItemTransfer_IMap;
            if (transMap != null && transMap.SItem != null)
            {
                transMap.DoBusStopTransfer();
            }
        }

        #endregion


        #region trusterantController
        /// <summary>
        /// Returns the first live item of the type, BusStopMark by default, or null.
        /// </summary>
        public SceneItem FindSceneItemByNpc(SceneItemType type = SceneItemType.BusStopMark)
        {
            SceneItem item = m_scenItemList.Find(it => it.m_type == type);
            if (item != null)
            {
                return item;
            }

            return null;
        }

        /// <summary>
        /// True when the item exists, is not temporarily locked, and has a record of its type and
        /// id; when the record is missing, CheckExist logs an error.
        /// </summary>
        public bool CanUseSceneItem(SceneItem item)
        {
            if (item != null && !item.InteractTempLock)
            {
                return CheckExist(item.Type, item.ID, false);
            }
            return false;
        }

        /// <summary>
        /// Only SceneItemCreatorMark items respond; any other item, a null, or a temporarily locked
        /// item is ignored.
        /// </summary>
        public void UseSceneItemByNpc(SceneItem item, Actor actor = null)
        {
            if (item != null && !item.InteractTempLock)
            {
                SceneItemCreatorMark markItem = item as SceneItemCreatorMark;
                if (markItem != null)
                {
                    markItem.CreateItem(actor);
                }
            }
        }

        /// <summary>
        /// Same checks as UseSceneItemByNpc, but it calls the mark's CreateItemDirectly.
        /// </summary>
        public void UseSceneItemByNpcDirectly(SceneItem item, Actor actor = null)
        {
            if (item != null && !item.InteractTempLock)
            {
                SceneItemCreatorMark markItem = item as SceneItemCreatorMark;
                if (markItem != null)
                {
                    markItem.CreateItemDirectly(actor);
                }
            }
        }

        /// <summary>
        /// First step of turning a creator mark into an item. It clears the mark's temporary lock
        /// and plays the Fix animation when the actor is the player, then runs
        /// CreateSceneItemResult 1.45 seconds later with the same arguments. The mark stays
        /// registered until that delayed step deletes it.
        /// </summary>
        public void CreateSceneItem(SceneItemType markType, int id, SceneItemType createItemType, int itemId, string createItemModelPath, string sceneName, Vector3 pos, Vector3 rot, Actor actor)
        {
            SetItemInteractTempLock(markType, id, false);

            if (Module<Player>.Self.actor == actor)
            {
                Module<Player>.Self.DoAnimation("Fix");
            }

            Singleton<TaskRunner>.Self.RunDelayTask(1.45f, false, () => CreateSceneItemResult(markType, id, createItemType, itemId, createItemModelPath, sceneName, pos, rot, actor));
        }

        /// <summary>
        /// Spawns the new item with the mark's id under the new type, so the two share an id but
        /// differ in type, which is the key that CheckExist and the lookups use.
        /// </summary>
        public void CreateSceneItemResult(SceneItemType markType, int id, SceneItemType createSceneItemType, int itemId, string createItemModelPath, string sceneName, Vector3 pos, Vector3 rot, Actor actor)
        {
            SceneItem item = Create(createSceneItemType, id, createItemModelPath, sceneName, pos, rot, string.Empty);
            int creatorId;
            if (actor != null)
            {
                creatorId = actor.id;
            }
            else
            {
                creatorId = -2;
            }
            // A failed Create leaves item null, which also lands here. Returning early leaves the
            // mark in place, the bag untouched and OnCreateSceneItem not raised.
            SceneItemCreatorItem item1 = item as SceneItemCreatorItem;
            if (item1 == null)
            {
                Debug.LogError("createSceneItem error! " + createSceneItemType.ToString() + "_" + createItemModelPath);
                return;
            }
            item1.CreatorId = creatorId;

            // Only the player pays: one itemId leaves the bag, and only after the new item exists.
            if (Module<Player>.Self.actor == actor)
            {
                Module<Player>.Self.bag.RemoveItem(itemId, 1, true);
            }
            // Deleting the mark last removes its record, which frees its id under markType.
            DeleteSceneItem(markType, id);

            if (OnCreateSceneItem != null)
            {
                OnCreateSceneItem((int)createSceneItemType, id, creatorId);
            }
        }
        #endregion

        #region busstop
        /// <summary>
        /// errorCode comes from the transfer map. When iMap is not a transfer map with a scene
        /// item, the method returns false with errorCode -1.
        /// </summary>
        public bool CheckBusStopCanTransferTime(IMap iMap, out int errorCode)
        {
            SceneItemTransfer_IMap item = iMap as SceneItemTransfer_IMap;
            if (item != null && item.SItem != null)
            {
                return item.CheckTimeEnough(out errorCode);
            }
            errorCode = -1;
            return false;
        }

        /// <summary>
        /// Checks against the in-game clock: hours 0 to 3 inclusive return false. For example,
        /// 03:59 has Hour 3 and fails, while 04:00 passes.
        /// </summary>
        public bool CheckBusStopCanTransferTime()   //检查是否在运行时间内
        {
            int nowHour = Module<TimeManager>.Self.DateTime.Hour;
            if(nowHour >= 0 && nowHour <= 3)
            {
                return false;
            }

            return true;
        }

        public bool CheckBusStopTransferMoney(IMap iMap)
        {
            SceneItemTransfer_IMap item = iMap as SceneItemTransfer_IMap;
            if (item != null && item.SItem != null)
            {
                return item.CheckMoneyEnough();
            }
            return false;
        }

        /// <summary>
        /// Like the money check, this returns 0 when iMap is not a transfer map with a scene item,
        /// so a 0 price can also mean there is no bus stop; GetBusStopTransferTime does the same.
        /// </summary>
        public int GetBusStopTransferMoney(IMap iMap)
        {
            SceneItemTransfer_IMap item = iMap as SceneItemTransfer_IMap;
            if (item != null && item.SItem != null)
            {
                return item.GetTransferMoney();
            }
            return 0;
        }

        public int GetBusStopTransferTime(IMap iMap)
        {
            SceneItemTransfer_IMap item = iMap as SceneItemTransfer_IMap;
            if (item != null && item.SItem != null)
            {
                return item.GetTransferTime();
            }
            return 0;
        }
        #endregion


        /// <summary>
        /// Answers from records, not live items: true when any record has this type and id. logType
        /// decides which case is logged as an error. True reports an existing record and lists the
        /// names of all matches; false reports a missing one. Create uses true and the setters use
        /// false.
        /// </summary>
        public bool CheckExist(SceneItemType m_Type, int id, bool logType = true)
        {
            List<SceneItemData> items = m_DataList.FindAll(it => it.m_type == m_Type && it.m_id == id);
            if (items != null && items.Count > 0)
            {
                if (logType)
                {
                    Debug.LogError("sceneitem exists: type=" + m_Type + " id=" + id);
                }

                foreach (SceneItemData one in items)
                {
                    if (logType)
                    {
                        Debug.LogError(one.m_name);
                    }
                }
                return true;
            }

            if (!logType)
            {
                Debug.LogError("sceneitem not exists: type=" + m_Type + " id=" + id);
            }

            return false;
        }

        /// <summary>
        /// Logs the names of all records when a type and id pair occurs more than once; nothing is
        /// cleaned up.
        /// </summary>
        public void CheckItemCount(SceneItemType m_Type, int id)
        {
            List<SceneItemData> items = m_DataList.FindAll(it => it.m_type == m_Type && it.m_id == id);
            if (items != null && items.Count > 1)
            {
                Debug.Log("more than one SceneItem: type=" + m_Type + " Id=" + id);

                foreach (SceneItemData one in items)
                {
                    Debug.LogError(one.m_name);
                }
            }
        }

        /// <summary>
        /// Counts records of the type, whether spawned or not.
        /// </summary>
        public int GetItemCount(SceneItemType m_Type)
        {
            List<SceneItemData> items = m_DataList.FindAll(it => it.m_type == m_Type);

            return items.Count;
        }

        /// <summary>
        /// Only Rubbish items are checked for an ItemBox. Its OnRealDestroy event is routed to
        /// OnRealDestroy, so the manager forgets the item when the box is finally destroyed.
        /// Register calls this each time it adds an item.
        /// </summary>
        public void BindRealDestroyEvent(SceneItem sItem)
        {
            if (sItem.m_type == SceneItemType.Rubbish)
            {
                ItemBox tItemBox = sItem.gameObject.GetComponent<ItemBox>();
                if (tItemBox != null)
                {
                    tItemBox.OnRealDestroy += OnRealDestroy;
                }
            }
        }

        /// <summary>
        /// Looks up the SceneItem on the destroyed object and forwards its type and id; objects
        /// without one are ignored.
        /// </summary>
        public void OnRealDestroy(GameObject gameObj)
        {
            SceneItem sItem = gameObj.GetComponent<SceneItem>();
            if (sItem != null)
            {
                OnRealDestroyItem(sItem.m_type, sItem.ID);
            }
        }

        /// <summary>
        /// Like DeleteSceneItem, but without destroying the GameObject, which is already being
        /// destroyed. It drops the live entry and removes the record from m_DataList and from the
        /// base list.
        /// </summary>
        public void OnRealDestroyItem(SceneItemType m_Type, int id)
        {
            SceneItem item = m_scenItemList.Find(it => it.m_type == m_Type && it.ID == id);
            if (item != null)
            {
                Debug.Log("SetDoItemActionDirectly|more than one SceneItem: type=" + m_Type + " Id=" + id);
                m_scenItemList.Remove(item);
            }

            SceneItemData data = m_DataList.Find(it => it.m_type == m_Type && it.m_id == id);
            if (data != null)
            {
                m_DataList.Remove(data);
                Remove(data);
            }
        }

        /// <summary>
        /// Picks the record class for a type when loading; BusStop and Streetlamp share
        /// SceneItemCreatorItemData. A type without its own case here is read back as a plain
        /// SceneItemData.
        /// </summary>
        public SceneItemData CreateData(SceneItemType type)
        {
            switch(type)
            {
                case SceneItemType.BookItem:
                    return new SceneItemBookItemData();
                    
                case SceneItemType.MissionBoard:
                    return new SceneItemMissionBoardData();

                case SceneItemType.BrokenStuff:
                    return new SceneItemBrokenStuffData();
                    
                case SceneItemType.Creation:
                    return new SceneItemCreationData();

                case SceneItemType.CreationBoard:
                    return new SceneItemCreationBoardData();

                // busstop
                case SceneItemType.BusStop:
                case SceneItemType.Streetlamp:
                    return new SceneItemCreatorItemData();
                    
                case SceneItemType.TimeLimitEntrance:
                    return new SceneItemTimeLimitEntranceData();
                    
                default:
                    return new SceneItemData();
            }
        }

        #region Archive
        /// <summary>
        /// The version is written ahead of the base data, and Deserialize reads it from the same
        /// position.
        /// </summary>
        protected override void Serialize(BinaryWriter w)
        {
			w.Write(SceneItemConstants.CurVersion);    //recordVersion
            base.Serialize(w);
        }

        protected override void Deserialize(BinaryReader r)
        {
			// Read before base.Deserialize, because DeserializeItem passes recordVersion to every
			// record.
			recordVersion = r.ReadInt32();
            // Rebuilt from scratch, since DeserializeItem adds one record for each item read.
            m_DataList = new List<SceneItemData>();
            base.Deserialize(r);
        }

        protected override void SerializeItem(SceneItemData item, BinaryWriter w)
        {
            // The type id goes first, so DeserializeItem can choose the record class before
            // reading its fields.
            w.Write((int)item.m_type);
            item.Serialize(w);
        }

        protected override void DestroyItem(SceneItemData item)
        {
            // Base-class removal of a record goes through DeleteSceneItem, so the spawned object
            // is destroyed as well.
            DeleteSceneItem(item.m_type, item.m_id);
        }

        protected override SceneItemData DeserializeItem(BinaryReader r)
        {
            // Reads the type prefix written by SerializeItem, builds the matching record through
            // CreateData, and fills it using the saved version.
            SceneItemType type = (SceneItemType)r.ReadInt32();
            SceneItemData c = CreateData(type);
            c.Deserialize(r, recordVersion);

            // Adding the record before respawning lets Register find it and apply it to the new
            // item instead of generating a fresh record. initFromData true makes Create skip the
            // duplicate check that this record would otherwise trip.
            m_DataList.Add(c);
            InitFromData(c);

            return c;
        }

        /// <summary>
        /// Respawns every record that has a prefab path; records with an empty path stay data only.
        /// </summary>
        private void InitFromData()
        {
            foreach (SceneItemData one in m_DataList)
            {
                if (one.m_prefabPath != string.Empty)
                {
                    Create(one.m_type, one.m_id, one.m_prefabPath, one.m_sceneName, one.m_pos, one.m_rot, one.m_extra, true);
                }
            }
        }

        /// <summary>
        /// Single-record form called from DeserializeItem while loading; records with an empty
        /// prefab path are not spawned.
        /// </summary>
        private void InitFromData(SceneItemData sid)
        {
            if (sid.m_prefabPath != string.Empty)
            {
                Create(sid.m_type, sid.m_id, sid.m_prefabPath, sid.m_sceneName, sid.m_pos, sid.m_rot, sid.m_extra, true);
            }
        }
        #endregion	
    }
}
