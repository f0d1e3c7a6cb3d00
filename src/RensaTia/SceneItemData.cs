/*
 * A save record shared by every scene item. InitBaseData snapshots a live SceneItem, Serialize and
 * Deserialize move it through a binary stream, and subclasses append their own fields after
 * calling these base methods. It also holds the item's hover icon stack, a list of (type, id)
 * pairs that AddOrRemoveIconStack edits by numeric codes. As a scenario object it re-initialises
 * itself through SceneItemManager on activation and shows or hides its linked scene item.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Cyrivan;
using Cyrivan.ModuleNs;
using Cyrivan.ScenarioNs;
using UnityEngine;
using Cyrivan.Missions;

namespace RensaTia
{
    [Serializable]
    public struct IconStack
    {
        /// <summary>
        /// One hover entry: an info type and its id; legacy saves load as Text entries with id -1.
        /// </summary>
        public IconStack(HoverInfoType type, int infoId)
        {
            this.type = type;
            this.infoId = infoId;
        }

        public HoverInfoType type;
        public int infoId;
    }


    public class SceneItemData : IScenarioObject
    {
        public SceneItemType m_type;
        public int m_id;
        public string m_name = string.Empty;
        public string m_prefabPath = string.Empty;
        public bool m_doActionDirectly = true;
        public bool m_doSelfActionDirectly = true;

        public Vector3 m_pos;
        public Vector3 m_rot;

        public string m_sceneName;
        public bool m_canInteract;

        public MissionIconType m_IconType = MissionIconType.MainRunning;

        public List<IconStack> m_IconStackList;
        public bool m_EnableIndicator;
        // 对应SceneItem中的ItemData
        public int m_storeId = -1;
        public string m_extra = string.Empty;

        /// <summary>
        /// The live scene item whose GameObject OnScenarioActivate shows or hides; it may be null.
        /// </summary>
        public SceneItem refSceneItem;

        public void InitBaseData(SceneItem si)
        {
            m_id = si.ID;
            m_type = si.m_type;
            m_prefabPath = si.PrefabPath;
            m_pos = si.transform.position;
            m_rot = si.transform.eulerAngles;
            m_sceneName = si.SceneName;
            m_name = si.m_name;
            m_canInteract = si.CanInteract;
            m_doActionDirectly = si.DoActionDirectly;
            m_doSelfActionDirectly = si.DoSelfActionDirectly;

            m_EnableIndicator = si.EnableIndicator;
            m_IconType = si.IconType;
            // Assigns the same list object, so later edits made through either side appear in
            // both.
            m_IconStackList = si.IconStackList;
            m_storeId = si.StoreId;
            m_extra = si.m_extra;
        }

        private void ParseExtraParams()
        {
            string[] strParams = m_extra.Split(',');
        }

        public void AddOrRemoveIconStack(int addOrRemove, int hoverInfoType, int infoId)
        {
            // Codes other than Add and Remove are ignored.
            if (addOrRemove == (int)HoverInfoOrRemove.Add)
            {
                AddIconStack(hoverInfoType, infoId);
            }
            else if(addOrRemove == (int)HoverInfoOrRemove.Remove)
            {
                RemoveIconStack(hoverInfoType, infoId);
            }
        }

        public void ClearIconStack()
        {
            // Sets null rather than an empty list; Serialize writes a count of 0 for null.
            m_IconStackList = null;
        }
        private void AddIconStack(int hoverInfoType, int infoId)
        {
            if (m_IconStackList == null)
            {
                m_IconStackList = new List<IconStack>();
            }

            // Duplicates are allowed; two identical adds give two entries, and each needs its own
            // remove.
            m_IconStackList.Add(new IconStack((HoverInfoType)hoverInfoType, infoId));
        }

        private void RemoveIconStack(int hoverInfoType, int infoId)
        {
            if (m_IconStackList == null) return;
            if (m_IconStackList.Count == 0) return;
            // Only the first exact match is removed.
            int stackNum = m_IconStackList.FindIndex(it => ((int)it.type == hoverInfoType && it.infoId == infoId));
            if (stackNum >= 0)
            {
                m_IconStackList.RemoveAt(stackNum);
                return;
            }
            else
            {
                //不存在该info则移除第一个Text类型且ID=-1的链式信息
                int stackFinalNum = m_IconStackList.FindIndex(it => (it.type == 0 && it.infoId == -1));

                if (stackFinalNum >= 0)
                    m_IconStackList.RemoveAt(stackFinalNum);
            }
        }

        void IScenarioObject.OnScenarioNameChanged(string sceneName)
        {
        }

        void IScenarioObject.OnPos(Vector3 pos)
        {
        }

        void IScenarioObject.OnScenarioActivate(bool active)
        {
            if (active)
            {
                // Initialises only on activation; deactivation just hides the linked item.
                Module<SceneItemManager>.Self.InitItem(this);
            }
            if (refSceneItem != null)
            {
                refSceneItem.gameObject.SetActive(active);
            }
        }
        public virtual void Serialize(BinaryWriter w)
        {
            // This order is the record layout that Deserialize reads back; each Vector3 is stored
            // as three floats, x, y then z.
            w.Write(m_id);
            w.Write((int)m_type);
            w.Write(m_name);
            w.Write(m_prefabPath);

            w.Write(m_pos.x);
            w.Write(m_pos.y);
            w.Write(m_pos.z);

            w.Write(m_rot.x);
            w.Write(m_rot.y);
            w.Write(m_rot.z);

            w.Write(m_sceneName);
            w.Write(m_canInteract);
            w.Write(m_doActionDirectly);
            w.Write(m_doSelfActionDirectly);

            w.Write(m_EnableIndicator);
            w.Write((int)m_IconType);
        
            // Null and empty lists are both written as a count of 0, and Deserialize turns 0 back
            // into null.
            if (m_IconStackList == null)
            {
                w.Write(0);
            }
            else
            {
                w.Write(m_IconStackList.Count);
                for (int i = 0; i < m_IconStackList.Count; i++)
                {
                    w.Write((int)m_IconStackList[i].type);
                    w.Write(m_IconStackList[i].infoId);
                }
            }
            w.Write(m_storeId);
            w.Write(m_extra);

            ParseExtraParams();
        }

        // 反序列化
        public virtual void Deserialize(BinaryReader r, int version)
        {
            // Must read in exactly the order that Serialize writes.
            m_id = r.ReadInt32();
            m_type = (SceneItemType)r.ReadInt32();
            m_name = r.ReadString();
            m_prefabPath = r.ReadString();

            m_pos = new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
            m_rot = new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());

            m_sceneName = r.ReadString();
            m_canInteract = r.ReadBoolean();
            m_doActionDirectly = r.ReadBoolean();
            m_doSelfActionDirectly = r.ReadBoolean();

            m_EnableIndicator = r.ReadBoolean();
            m_IconType = (MissionIconType)r.ReadInt32();

            // The branch depends on the manager's recordVersion, not the version argument. Records
            // older than Version_HoverInfo hold only an icon count here, with no pairs after it.
            if (Module<SceneItemManager>.Self.recordVersion < SceneItemConstants.Version_HoverInfo)
            {
                // 兼容以前的IconType
                int iconCount = r.ReadInt32();
                if (iconCount == 0)
                {
                    m_IconStackList = null;

                }
                else
                {
                    m_IconStackList = new List<IconStack>();
                    for (int i = 0; i < iconCount; i++)
                    {
                        // One Text/-1 entry for each saved icon: a count of 3 gives three.
                        m_IconStackList.Add(new IconStack(HoverInfoType.Text, -1));
                    }
                }
            }
            else
            {
                int iconCount = r.ReadInt32();
                if (iconCount == 0)
                {
                    m_IconStackList = null;
                }
                else
                {
                    m_IconStackList = new List<IconStack>();
                    for (int i = 0; i < iconCount; i++)
                    {
                        // C# evaluates arguments left to right, so the type is read before the id,
                        // matching Serialize.
                        m_IconStackList.Add(new IconStack((HoverInfoType)r.ReadInt32(), r.ReadInt32()));
                    }
                }
            }
            m_storeId = r.ReadInt32();
            m_extra = r.ReadString();
        }
    }
}
