/*
 * Changes the saved seats directly. AddMission lays one paper per choosable content on the free
 * seats with the lowest priority value. The removal methods empty seats through Free, which clears
 * their model path and also clears the icon stack once no seat holds a paper. NPC removals move
 * two counters that cap what NPCs take. Serialize writes the seat count and then each seat, and
 * Deserialize rebuilds the list in that same order.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cyrivan.Missions;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace RensaTia
{
    /// <summary>
    /// The saved mission board: its seats with the papers on them. While the board is not loaded
    /// the same rules as SceneItemMissionBoard's run on the seats alone (papers put on free seats
    /// by priority, NPCs taking at most one order a day and one tricycle order).
    /// </summary>
    public class SceneItemMissionBoardData : SceneItemData
    {
        /// <summary>
        /// The mission id that has its own NPC cap in the methods below.
        /// </summary>
        const int TricycleMissionId = 1100302;

        public List<BoardItemSeat> allBoardItemSeat = new List<BoardItemSeat>();

        /// <summary>
        /// Counts the order missions NPCs have taken; Serialize writes neither this counter nor the
        /// tricycle one.
        /// </summary>
        private int npcGetOrderCount;
        private int npcGetTricycleOrderCount;

        public SceneItemMissionBoardData()
        {
            m_type = SceneItemType.MissionBoard;
        }

        private List<BoardItemSeat> Taken(int missionId)
        {
            // Seats holding a paper of the given mission id.
            return allBoardItemSeat.FindAll(it => !it.IsEmpty() && it.missionId == missionId);
        }

        private void Free(List<BoardItemSeat> seats)
        {
            foreach (BoardItemSeat seat in seats)
            {
                // Only the model path is cleared here; missionId and chooseIndex stay on the seat.
                seat.modelPath = string.Empty;
            }
            // This runs even for an empty list, so the icon stack is cleared whenever no paper is
            // left on the board.
            if (allBoardItemSeat.Find(it => !it.IsEmpty()) == null)
            {
                ClearIconStack();
            }
        }

        public void AddMission(Mission m)
        {
            System.Random rand = new System.Random();
            // The text icon is added once per mission, before any seat is checked, even when no
            // seat is free.
            AddOrRemoveIconStack((int)HoverInfoOrRemove.Add, (int)HoverInfoType.Text, -1);
            foreach (MissionContentBrief it in m.choosableContent)
            {
                List<BoardItemSeat> empty = allBoardItemSeat.FindAll(s => s.IsEmpty());
                if (empty.Count == 0)
                {
                    // A content with no free seat is skipped with an error, and the remaining
                    // contents still try.
                    Debug.LogError("SceneItemMissionBoardData not enough seat for mission! " + it.missionId + " " + it.chooseIndex);
                    continue;
                }
                // The lowest priority value goes first, with ties broken at random: free seats
                // with priorities 2, 1 and 1 give one of the two priority-1 seats at even odds.
                int first = empty.Min(s => s.priority);
                List<BoardItemSeat> prior = empty.FindAll(s => s.priority == first);
                BoardItemSeat seat = prior[rand.Next(prior.Count)];
                seat.modelPath = Module<MissionManager>.Self.GetMissionBoardPaper(it.missionId);
                seat.missionId = it.missionId;
                seat.chooseIndex = it.chooseIndex;
            }
        }

        public void RemoveMissionIndex(Mission m)
        {
            // At most one seat is freed: the first whose mission is the instance's and whose
            // chooseIndex is its randomPickIndex.
            Free(Taken(m.InstanceID).FindAll(it => it.chooseIndex == m.randomPickIndex).Take(1).ToList());
        }

        public bool CanNpcRemoveOrderMission()
        {
            // True while no order has been taken by NPCs and some paper on the board is an order
            // mission.
            return npcGetOrderCount < 1
                && allBoardItemSeat.Find(it => !it.IsEmpty() && Module<MissionProcessManager>.Self.IsOrderMission(it.missionId)) != null;
        }

        public void NpcRemoveOrderMission(int count)
        {
            // With count as the min, Mathf.Clamp leaves min(count, 1 - npcGetOrderCount): count 3
            // with nothing taken gives 1, and after one order has been taken it gives 0, which
            // returns.
            count = Mathf.Clamp(count, count, 1 - npcGetOrderCount);
            if (count <= 0)
            {
                return;
            }
            List<BoardItemSeat> candidate = allBoardItemSeat.FindAll(it => !it.IsEmpty() && Module<MissionProcessManager>.Self.IsOrderMission(it.missionId));
            List<BoardItemSeat> removeList = MathUtils.RandomPick(candidate, count).ToList();
            // Adds the number of seats picked, not the number asked for.
            npcGetOrderCount += removeList.Count;
            foreach (BoardItemSeat seat in removeList)
            {
                // Each picked mission is closed through MissionManager before its seat is freed.
                Module<MissionManager>.Self.CloseMission(seat.missionId);
            }
            Free(removeList);
        }

        public bool CanNpcRemoveSpecifiedMissionToday(int missionId)
        {
            // Once one tricycle paper has been taken, no more can be.
            if (missionId == TricycleMissionId && npcGetTricycleOrderCount >= 1)
            {
                return false;
            }
            List<BoardItemSeat> seats = Taken(missionId);
            if (seats.Count == 0)
            {
                return false;
            }
            // The last tricycle paper stays while that mission is neither running nor ended.
            if (missionId == TricycleMissionId && seats.Count <= 1
                && Module<MissionManager>.Self.GetMissionRunning().Find(it => it.InstanceID == missionId) == null
                && Module<MissionManager>.Self.GetMissionEnd().Find(it => it.InstanceID == missionId) == null)
            {
                return false;
            }
            return true;
        }

        public void NpcRemoveSpecifiedMission(int missionId, int count)
        {
            if (missionId == TricycleMissionId)
            {
                // Same clamp as for orders, applied only to the tricycle; other missions are not
                // capped, and unlike NpcRemoveOrderMission, nothing is closed here.
                count = Mathf.Clamp(count, count, 1 - npcGetTricycleOrderCount);
            }
            if (count <= 0)
            {
                return;
            }
            List<BoardItemSeat> removeList = MathUtils.RandomPick(Taken(missionId), count).ToList();
            if (missionId == TricycleMissionId)
            {
                npcGetTricycleOrderCount += removeList.Count;
            }
            Free(removeList);
        }

        public void ActionRemoveSpecifiedMission(int missionId, int count)
        {
            // Neither checks nor moves either NPC counter.
            if (count <= 0)
            {
                return;
            }
            Free(MathUtils.RandomPick(Taken(missionId), count).ToList());
        }

        public override void Serialize(BinaryWriter w)
        {
            base.Serialize(w);
            // The count comes first so that Deserialize knows how many seats to read.
            w.Write(allBoardItemSeat.Count);
            foreach (BoardItemSeat seat in allBoardItemSeat)
            {
                seat.Serialize(w);
            }
        }

        public override void Deserialize(BinaryReader r, int version)
        {
            base.Deserialize(r, version);
            int count = r.ReadInt32();
            // Replaces the list, so any seats set up before loading are dropped.
            allBoardItemSeat = new List<BoardItemSeat>(count);
            for (int i = 0; i < count; i++)
            {
                allBoardItemSeat.Add(BoardItemSeat.Deserialize(r));
            }
        }
    }
}
