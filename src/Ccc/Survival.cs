/*
 * Tracks survival duels by NPC id. Each entry holds a time limit and, once its duel starts, a
 * start time. After Init hooks the PKSystem start and end callbacks, a start stamps the matching
 * entry. Tick force-finishes the duel once an entry's limit passes, and an end raises
 * SurvivalPkWin or SurvivalPkFail according to the PKSystem finish type. Terminate unhooks the
 * callbacks. The entries are saved as a count followed by each entry's fields.
 */
using System;
using System.IO;
using Cyrivan;
using Cyrivan.ArchiveNs;
using Cyrivan.ModuleNs;
using Cyrivan.PKSystemNs;
using UnityEngine;
using System.Collections.Generic;
using Ccc;

namespace Ccc
{
    public class SurvivalPkItem : ISerializable
    {
        private float   limitTime;
        /// <summary>
        /// A value of -1 marks an entry whose duel has not started; IsStarted tests for a value of
        /// 0 or more.
        /// </summary>
        private float   startTime = -1;
        private int     npcId ;
        public  bool    isWin;

        public SurvivalPkItem(int npcId , float limitTime)
        {
            this.limitTime = limitTime;
            this.npcId = npcId;
        }

        private bool IsStarted()
        {
            return startTime >= 0f;
        }

        public int NpcId
        {
            get
            {
                return npcId;
            }
        }

        public void BeginSurvivalPk()
        {
            startTime = Time.time;
        }

        public void EndSurvivalPk()
        {
            startTime = -1;
        }

        public bool IsTimeOut()
        {
            if (!IsStarted())
            {
                return false;
            }
            // Compares elapsed game time with the limit. With limitTime 30 and a start at 100,
            // this turns true once Time.time reaches 130.
            return Time.time - startTime >= limitTime;
        }

        /// <summary>
        /// Writes a float, a float, an int and a bool, 13 bytes per entry; Deserialize must read
        /// the same types in the same order.
        /// </summary>
        public void Serialize(BinaryWriter w)
        {
            w.Write(limitTime);
            w.Write(startTime);
            w.Write(npcId);
            w.Write(isWin);
        }

        public void Deserialize(BinaryReader r)
        {
            limitTime = r.ReadSingle();
            startTime = r.ReadSingle();
            npcId = r.ReadInt32();
            isWin = r.ReadBoolean();
        }
    }

    public class SurvivalPk
    {
        private List<SurvivalPkItem> items = new List<SurvivalPkItem>(1);

        public event Action<int> SurvivalPkFail;
        public event Action<int> SurvivalPkWin;

        /// <summary>
        /// Stamps only the first entry with this id. Add refuses duplicate ids, so normally only
        /// one entry matches.
        /// </summary>
        private void OnPkStark(int npcId)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (npcId == items[i].NpcId)
                {
                    items[i].BeginSurvivalPk();
                    break;
                }
            }
        }

        /// <summary>
        /// The entry is ended first, whatever the outcome, so IsTimeOut stops reporting it.
        /// </summary>
        private void OnPkEnd(int npcId)
        {
            for (int i = items.Count-1; i >=0 ; i--)
            {
                if (npcId == items[i].NpcId)
                {
                    SurvivalPkItem item = items[i];
                    bool flagRemove = false;
                    item.EndSurvivalPk();
                    // The outcome is read from PKSystem at the end event; a finish type other than
                    // Victory or Fail raises neither event.
                    if (Cyrivan.ModuleNs.Module<PKSystem>.Self.FinishType
                        == PKFinishTypeEnum.Victory)
                    {
                        if (SurvivalPkWin != null)
                        {
                            SurvivalPkWin(item.NpcId);
                        }
                    }
                    else if (Cyrivan.ModuleNs.Module<PKSystem>.Self.FinishType
                    == PKFinishTypeEnum.Fail)
                    {
                        if (SurvivalPkFail != null)
                        {
                            SurvivalPkFail(item.NpcId);
                        }
                        flagRemove = true;
                    }
                    if (!flagRemove)
                    {
                        items.RemoveAt(i);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Uses a linear scan and returns true if any entry, started or not, has this id.
        /// </summary>
        public bool IsSurvival(int npcId)
        {
            for (int i = 0; i < items.Count; i++)
			{
	            if (items[i].NpcId == npcId)
                {
                    return true;
                } 
            }
            return false;
        }

        private void StopPk()
        {
            Cyrivan.ModuleNs.Module<PKSystem>.Self.ForceFinishPK();
        }

        public void Init()
        {
            Cyrivan.ModuleNs.Module<PKSystem>.Self.OnPKStartCB += OnPkStark;
            Cyrivan.ModuleNs.Module<PKSystem>.Self.OnPKEndCB += OnPkEnd;
        }

        /// <summary>
        /// Returns early when the PKSystem module is gone, so handlers are only removed from a live
        /// module.
        /// </summary>
        public void Terminate()
        {
            if (Cyrivan.ModuleNs.Module<PKSystem>.Self == null)
            {
                return;
            }
            Cyrivan.ModuleNs.Module<PKSystem>.Self.OnPKStartCB -= OnPkStark;
            Cyrivan.ModuleNs.Module<PKSystem>.Self.OnPKEndCB -= OnPkEnd;
        }

        /// <summary>
        /// A duplicate id logs an error and leaves the list unchanged, so the first entry's limit
        /// stays in force.
        /// </summary>
        public void Add(int npcId , float time)
        {
            if (items.Exists(item =>
                {
                    if (npcId == item.NpcId)
                    {
                        return true;
                    }
                    return false;
                }))
            {
                Debug.LogError("npc:"+npcId + " exists");
                return;
            }
            items.Add(new SurvivalPkItem(npcId , time));
        }

        /// <summary>
        /// Removes every entry with this id; an unknown id changes nothing.
        /// </summary>
        public void Remove(int npcId)
        {
            items.RemoveAll(item =>
                {
                    if (item.NpcId == npcId)
                    {
                        return true;
                    }
                    return false;
                });
        }

        /// <summary>
        /// A started item out of its time is ended here, so its duel is stopped once.
        /// </summary>
        public void Tick()
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].IsTimeOut())
                {
                    items[i].EndSurvivalPk();
                    StopPk();
                }
            }
        }

        public void Serialize(BinaryWriter w)
        {
            w.Write(items.Count);
            for (int i = 0; i < items.Count; i++)
            {
                SurvivalPkItem item = items[i];
                item.Serialize(w);
            }
        }

        /// <summary>
        /// Replaces the list with count entries read in order. Each entry's Deserialize overwrites
        /// the (0,0) constructor values, and a count of 0 leaves the list empty.
        /// </summary>
        public void Deserialize(BinaryReader r)
        {
            int count = r.ReadInt32();
            items = new List<SurvivalPkItem>();
            for (int i = 0; i < count; i++)
            {
                SurvivalPkItem item = new SurvivalPkItem(0,0);
                item.Deserialize(r);
                items.Add(item);
            }
        }
    }
}

/// <summary>
/// On start, registers two survival entries with 30-second limits and logs each win or fail;
/// starting it a second time logs duplicate-id errors.
/// </summary>
public class SurvivalPk_Test : MonoBehaviour
{
    void Start()
    {
        Cyrivan.ModuleNs.Module<PlotModule>.Self.SurvivalPk.Add(4000014, 30);
        Cyrivan.ModuleNs.Module<PlotModule>.Self.SurvivalPk.Add(4000015 , 30);
        Cyrivan.ModuleNs.Module<PlotModule>.Self.SurvivalPk.SurvivalPkWin += arg=>
        {
            Debug.Log("pk 成功: " + arg);
        };
        Cyrivan.ModuleNs.Module<PlotModule>.Self.SurvivalPk.SurvivalPkFail += arg =>
        {
            Debug.Log("pk 失败: " + arg);
        };

    }

    /// <summary>
    /// Lets the first entry be removed from the component's inspector context menu.
    /// </summary>
    [ContextMenu("Remove")]
    public void Remove()
    {
        Cyrivan.ModuleNs.Module<PlotModule>.Self.SurvivalPk.Remove(4000014);
    }
}
