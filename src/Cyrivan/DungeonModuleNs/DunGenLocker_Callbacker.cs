/*
 * Adds locked doors and matching keys to a generated dungeon as a generation callback.
 * OnGenerateBegin must run before OnGenerateFinished: it resets per-conf counts, destroys the
 * objects made by the previous run and clears the tracking lists that later calls fill.
 * OnGenerateFinished walks the main-path rooms, filters each room's door anchor by flags and hands
 * it to Execute. Execute chooses a conf, finds an unused key anchor in a shallower room within
 * range, instantiates both prefabs and wires the key's Trigger to the door's Executor. Progress
 * and failures are broadcast as messages to every callbacker in the generator's list.
 */
using System;
using System.Collections.Generic;
using Fenbemex.ExMethod.Collection;
using LinqTools;
using UnityEngine;
using Cyrivan.OverrideDunGenPackage;
using Cyrivan.GearSystem;

namespace Cyrivan.DungeonModuleNs
{
    public class DunGenLocker_Callbacker : MonoBehaviour, IOverideDunGen_Callbacker
    {
        /// <summary>
        /// Pairs a created key object with the door object it unlocks; one entry is added per
        /// successful Execute.
        /// </summary>
        public class PlacedInfo
        {
            public GameObject Key;
            public GameObject Locked;
        }

        [Serializable]
        public class Conf
        {
            public int id;
            [HeaderAttribute("门的prefab")]
            public GameObject doorPrefab;
            [HeaderAttribute("钥匙的prefab")]
            public GameObject keyPrefab;
            [HeaderAttribute("允许生成在同一个房间")]
            public bool allowSameRoom;
            /// <summary>
            /// Locks made from this conf in the current generation; reset in OnGenerateBegin and
            /// compared against countLimit before each attempt.
            /// </summary>
            [HideInInspector]
            public int CurrentCount;
            [HeaderAttribute("钥匙和锁的最大房间距离")]
            public int maxDistance = 3;
            [HeaderAttribute("锁的最大生成数")]
            public int countLimit = 10;
            /// <summary>
            /// Chance that an attempt proceeds: Execute fails when Random.value exceeds it, so 1
            /// always passes and 0.25 passes about a quarter of the time.
            /// </summary>
            [HeaderAttribute("概率"), RangeAttribute(0f, 1f)]
            public float rate = 1f;
        }

        public Conf[] confArr;
        /// <summary>
        /// Flags that exclude a door, checked both on the door and on the door it connects to.
        /// </summary>
        public string[] ignoreFlagArr;

        private List<GameObject> mCreatedGOList;
        /// <summary>
        /// Doors that received a lock this run; a door whose connected door is already listed is
        /// skipped, so one doorway is not locked from both sides.
        /// </summary>
        private List<object> mMainPathCreatedList;
        private List<PlacedInfo> mPlacedInfoList;
        private bool mIsPlaced;

        /// <summary>
        /// Becomes true at the end of OnGenerateFinished whether or not any lock was made, and
        /// false again in OnGenerateBegin.
        /// </summary>
        public bool IsPlaced
        {
            get { return mIsPlaced; }
        }
        public List<PlacedInfo> PlacedInfoList
        {
            get { return mPlacedInfoList; }
        }

        public void OnGenerateBegin(OverrideDunGenContext context)
        {
            // The tracking lists are created lazily on the first call and cleared on later ones,
            // so each generation starts from zero.
            foreach (var m in confArr)
            {
                m.CurrentCount = 0;
            }
            if (mCreatedGOList == null)
            {
                mCreatedGOList = new List<GameObject>();
            }
            if (mMainPathCreatedList == null)
            {
                mMainPathCreatedList = new List<object>();
            }
            if (mPlacedInfoList == null)
            {
                mPlacedInfoList = new List<PlacedInfo>();
            }
            // DestroyImmediate removes the previous run's doors and keys at once rather than at
            // the end of the frame.
            foreach (var m in mCreatedGOList)
            {
                DestroyImmediate(m);
            }
            mCreatedGOList.Clear();
            mMainPathCreatedList.Clear();
            mPlacedInfoList.Clear();
            mIsPlaced = false;
        }
        public void OnGenerateFinished(OverrideDunGenContext context, bool isCompleted)
        {
            // This class's own OnGenerateUpdate is empty, so the broadcast only matters to other
            // callbackers.
            context.DunGen.CallbackerList.ForEach(m => 
            {
                m.OnGenerateUpdate(context, "Callbacker-Create Locker", null);
            });
            for (int i = 0; i < context.DunGen.MainPathRoomList.Count; i++)
            {
                OverrideDunGen_Room lockedDoorRoom = context.DunGen.MainPathRoomList[i];
                // Only the first door anchor found under each room is considered.
                DunGenLocker_DoorDummyPoint doorDummyPoint = lockedDoorRoom.GetComponentInChildren<DunGenLocker_DoorDummyPoint>();
                if (doorDummyPoint != null)
                {
                    context.DunGen.CallbackerList.ForEach(m => m.OnGenerateUpdate(context, "Callbacker-Locker---Selection Door", new object[] { doorDummyPoint, lockedDoorRoom }));
                    OverrideDunGen_Door door = doorDummyPoint.GetComponent<OverrideDunGen_Door>();
                    if (door != null)
                    {
                        // A single flag shared with ignoreFlagArr skips the room before Execute
                        // runs.
                        if (door.flagsArr.Intersect(ignoreFlagArr).Count() > 0)
                            continue;
                        if (door.connectedAnotherDoor != null)
                        {
                            if (door.connectedAnotherDoor.flagsArr.Intersect(ignoreFlagArr).Count() > 0)
                                continue;
                            if (mMainPathCreatedList.Contains(door.connectedAnotherDoor))
                                continue;
                        }
                        // The LockedDoor flag is appended before Execute runs, so it stays on the
                        // door even when no lock is created.
                        door.flagsArr = door.flagsArr.Concat(new string[] { "LockedDoor" }).ToArray();

                    }
                    var result = Execute(context, lockedDoorRoom, doorDummyPoint);
                    if (result) mMainPathCreatedList.Add(door);
                }
            }
            mIsPlaced = true;
        }
        bool Execute(OverrideDunGenContext context, OverrideDunGen_Room lockedDoorRoom, DunGenLocker_DoorDummyPoint doorDummyPoint)
        {
            bool isSucceessd = false;
            GameObject createdDoorGO = null;
            // Picks the first conf, in the order confArr.Random() returns, whose id is in the
            // anchor's idArr; an empty idArr accepts any conf, and no match returns false.
            DunGenLocker_Callbacker.Conf targetConf = confArr.Random().FirstOrDefault(m => doorDummyPoint.idArr.Length == 0 || doorDummyPoint.idArr.Contains(m.id));
            if (targetConf == null)
                return false;
            if( targetConf.CurrentCount >= targetConf.countLimit )
            {
                context.DunGen.CallbackerList.ForEach(m => m.OnGenerateUpdate(context, "Callbacker-Create Locker Count Error", new object[] { lockedDoorRoom, targetConf.CurrentCount, targetConf.countLimit }));
                return false;
            }
            if( UnityEngine.Random.value > targetConf.rate)
            {
                context.DunGen.CallbackerList.ForEach(m => m.OnGenerateUpdate(context, "Callbacker-Create Locker Rate Error", null));
                return false;
            }
            // The count rises before the main-path and depth checks, so attempts rejected there
            // still use up countLimit.
            targetConf.CurrentCount += 1;
            OverrideDunGen_Room currentRoom = lockedDoorRoom;
            DunGenLocker_KeyDummyPoint placedKeyPoint = null;
            if (currentRoom.isMainPath == false)
            {
                context.DunGen.CallbackerList.ForEach(m => m.OnGenerateUpdate(context, "Callbacker-No Main Path", new object[] { lockedDoorRoom }));
                return false;
            }
            // Rooms at depth 1 or less are never locked.
            if (currentRoom.depth <= 1)
            {
                context.DunGen.CallbackerList.ForEach(m => m.OnGenerateUpdate(context, "Callbacker-Depth Error", new object[] { lockedDoorRoom }));
                return false;
            }

            // Key rooms must be shallower than the door's room, or equally deep when allowSameRoom
            // is set. Example: door room depth 5, maxDistance 3 and allowSameRoom false allow key
            // rooms of depth 2, 3 or 4.
            Func<OverrideDunGen_Room, bool> isMeetDeep = room =>
            {
                if (targetConf.allowSameRoom && room.depth <= currentRoom.depth)
                    return true;
                if (!targetConf.allowSameRoom && room.depth < currentRoom.depth)
                    return true;
                return false;
            };

            // Skip(1) keeps keys out of the first main-path room; a key point must share an id
            // with the door (any, for a door that accepts any conf) and not be taken already.
            placedKeyPoint = context.DunGen.MainPathRoomList.Skip(1).Where(m => isMeetDeep(m) && (currentRoom.depth - m.depth) <= targetConf.maxDistance).
                SelectMany(m => m.GetComponentsInChildren<DunGenLocker_KeyDummyPoint>()).Where(m => (doorDummyPoint.idArr.Length == 0 || m.idArr.Intersect(doorDummyPoint.idArr).Count() > 0) && !m.isPlaced).RandomSelect();

            // The door is placed only when a key anchor was found, and that anchor is marked as
            // taken so later doors cannot reuse it.
            if (placedKeyPoint != null && doorDummyPoint != null)
            {
                createdDoorGO = Instantiate(targetConf.doorPrefab);
                // Both spawned objects are parented under the root of the first created room's
                // hierarchy and take the anchor's world position and rotation.
                createdDoorGO.transform.parent = context.DunGen.CreatedRoomList.First().transform.root;
                createdDoorGO.transform.position = doorDummyPoint.transform.position;
                createdDoorGO.transform.rotation = doorDummyPoint.transform.rotation;
                mCreatedGOList.Add(createdDoorGO);
                doorDummyPoint.OnCreated(createdDoorGO);
                placedKeyPoint.isPlaced = true;
            }
            else
            {
                context.DunGen.CallbackerList.ForEach(m => m.OnGenerateUpdate(context, "Callbacker-Placed Door Error", new object[] { lockedDoorRoom, placedKeyPoint, doorDummyPoint }));
            }

            // createdDoorGO is set only by the door branch above, so the key is made only when
            // both halves succeed.
            if (placedKeyPoint != null && createdDoorGO != null)
            {
                GameObject createdKeyGO = Instantiate(targetConf.keyPrefab);
                createdKeyGO.transform.parent = context.DunGen.CreatedRoomList.First().transform.root;
                createdKeyGO.transform.position = placedKeyPoint.transform.position;
                createdKeyGO.transform.rotation = placedKeyPoint.transform.rotation;
                mCreatedGOList.Add(createdKeyGO);
                placedKeyPoint.OnCreated(createdKeyGO);
                Trigger trigger = createdKeyGO.GetComponent<Trigger>();
                // Adding the door's Executor to the key's Trigger links the key to this door; the
                // key prefab must carry a Trigger.
                trigger.executorList.Add(createdDoorGO.GetComponent<Executor>());
                isSucceessd = true;
                mPlacedInfoList.Add(new PlacedInfo() { Key = createdKeyGO, Locked = createdDoorGO });
                context.DunGen.CallbackerList.ForEach(m => m.OnGenerateUpdate(context, "Callbacker-Locker---Create Lock Success", new object[] { currentRoom }));
            }
            else
            {
                context.DunGen.CallbackerList.ForEach(m => m.OnGenerateUpdate(context, "Callbacker-Placed Key Error", new object[] { lockedDoorRoom }));
            }

            return isSucceessd;
        }
        public void OnGenerateUpdate(OverrideDunGenContext context, string message, object[] content)
        {

        }
    }
}
