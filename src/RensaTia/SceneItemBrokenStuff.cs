/*
 * Repairs a placed object once. LoadDataBase maps each object's scene ID to the item ids its
 * repair needs. DoSceneItemAction checks the bag for every one of them, removes one of each and
 * marks the object repaired, and Show then swaps the broken and repaired models to match. The
 * repaired flag lives both in the instance and in its save record, which GenData creates and
 * InitFromData reads back, so a reload shows the right model.
 */
using System.Collections.Generic;
using System.IO;
using Cyrivan;
using Cyrivan.AudioNs;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace RensaTia
{
    /// <summary>
    /// A broken thing in a scene that the player repairs (table Broken_Stuff: the items a repair
    /// takes, by the item's id): used with all the items in the bag, they are taken and it is
    /// repaired for good (its broken model gives way to the repaired one); without them a tip
    /// says so.
    /// </summary>
    public class SceneItemBrokenStuff : SceneItem
    {
        private class RepairData
        {
            [DbReader.DbField("id", ',')]
            public int id;
            [DbReader.DbField("repair_items", ',')]
            public int[] items;
        }

        /// <summary>
        /// Keyed by the scene item's own ID, so a row applies only to the object with that ID;
        /// shared by all instances.
        /// </summary>
        private static Dictionary<int, int[]> repairs = new Dictionary<int, int[]>();

        [SerializeField]
        private GameObject brokenObj;
        [SerializeField]
        private GameObject repairedObj;

        private bool repaired;

        public static void LoadDataBase()
        {
            repairs.Clear();
            foreach (RepairData d in DbReader.Read<RepairData>(LocalDb.cur.ReadFullTable("Broken_Stuff")))
            {
                // A repeated id keeps the items of the last row read.
                repairs[d.id] = d.items;
            }
        }

        public static void ClearData()
        {
            repairs.Clear();
        }

        /// <summary>
        /// Cheat: the items of the first repair into the player's bag.
        /// </summary>
        public static void AddRepairMaterial0()
        {
            // Only the first entry in the dictionary's enumeration order is used, because the loop
            // returns after it; an empty table adds nothing.
            foreach (int[] items in repairs.Values)
            {
                foreach (int item in items)
                {
                    Module<Player>.Self.bag.AddItem(item, 1);
                }
                return;
            }
        }

        private void Show()
        {
            // Either model may be unset; a missing one is skipped.
            if (brokenObj != null)
            {
                brokenObj.SetActive(!repaired);
            }
            if (repairedObj != null)
            {
                repairedObj.SetActive(repaired);
            }
        }

        public override void InitFromData(SceneItemData data)
        {
            base.InitFromData(data);
            SceneItemBrokenStuffData d = data as SceneItemBrokenStuffData;
            if (d != null)
            {
                repaired = d.m_repaired;
                // The models are updated here only when the record is of this type; otherwise they
                // keep their scene setup.
                Show();
            }
        }

        public override SceneItemData GenData()
        {
            SceneItemBrokenStuffData d = new SceneItemBrokenStuffData();
            data = d;
            d.InitBaseData(this);
            d.m_repaired = repaired;
            return d;
        }

        public override void DoSceneItemAction()
        {
            int[] items;
            // If the object is already repaired or has no table row, nothing happens and no tip is
            // shown.
            if (repaired || !repairs.TryGetValue(ID, out items))
            {
                return;
            }
            // Every item is checked before any is removed, so a failed check takes nothing; each
            // listed id needs a count above zero.
            foreach (int item in items)
            {
                if (Module<Player>.Self.bag.GetItemCount(item) <= 0)
                {
                    Singleton<Cyrivan.TipsNs.TipsMgr>.Instance.Send(TextMgr.GetStr(SceneItemConstants.Not_Enough_Material_Trans), TipsType.System, SystemTipType.warning);
                    return;
                }
            }
            // The repair sound plays before the items are taken, and the finish sound plays after
            // the models swap.
            Module<AudioModule>.Self.PlayEffect2D(SceneItemConstants.BrokenStuff_RepairSoundId);
            foreach (int item in items)
            {
                Module<Player>.Self.bag.RemoveItem(item, 1);
            }
            // The record must already be a SceneItemBrokenStuffData, as GenData leaves it, for the
            // flag to reach the save.
            repaired = true;
            ((SceneItemBrokenStuffData)data).m_repaired = true;
            Show();
            Module<AudioModule>.Self.PlayEffect2D(SceneItemConstants.BrokenStuff_RepairFinishSoundId);
        }
    }

    public class SceneItemBrokenStuffData : SceneItemData
    {
        public bool m_repaired;

        public SceneItemBrokenStuffData()
        {
            m_type = SceneItemType.BrokenStuff;
        }

        public override void Serialize(BinaryWriter w)
        {
            base.Serialize(w);
            // Written after the base fields, in the order Deserialize reads them.
            w.Write(m_repaired);
        }

        public override void Deserialize(BinaryReader r, int version)
        {
            base.Deserialize(r, version);
            m_repaired = r.ReadBoolean();
        }
    }
}
