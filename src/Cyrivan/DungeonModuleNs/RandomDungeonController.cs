using System.Collections.Generic;
using Cyrivan.OverrideDunGenPackage;
using UnityEngine;

namespace Cyrivan.DungeonModuleNs
{
    /// <summary>
    /// The generated dungeon of a random-dungeon scene: its rooms (DunGen), the spawn points, wave
    /// spawners and rooms that register themselves as the rooms are built, and the configurers on
    /// this object that fill the spawn points by type.
    /// </summary>
    public class RandomDungeonController : MonoBehaviour
    {
        public static RandomDungeonController Instance { get; private set; }

        protected List<SpawnPoint> spawnPointList = new List<SpawnPoint>();
        protected List<GroupSpawner> groupSpawnerList = new List<GroupSpawner>();
        protected List<RD_RoomInfo> roomInfoList = new List<RD_RoomInfo>();

        private float startTime;

        public OverrideDunGen DunGen { get; protected set; }

        /// <summary>
        /// The last room the player entered whose rebirth the player may take (selfRebirth), or null.
        /// </summary>
        public RD_RoomInfo RebirthRoom { get; private set; }

        /// <summary>
        /// Seconds since the dungeon was built.
        /// </summary>
        public float GetTakeTime
        {
            get { return Time.time - startTime; }
        }

        protected virtual void Awake()
        {
            Instance = this;
            DunGen = new OverrideDunGen(transform);
            foreach (IOverideDunGen_Callbacker callbacker in GetComponents<IOverideDunGen_Callbacker>())
            {
                DunGen.AddCallbacker(callbacker);
            }
        }

        protected virtual void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        /// <summary>
        /// Builds the rooms; the points in them register while they are created.
        /// </summary>
        protected bool Generate(OverrideDunGen.GenerateInfo info)
        {
            startTime = Time.time;
            return DunGen.Generate(info);
        }

        /// <summary>
        /// Every configurer fills the points, then each wave spawner counts and spawns its first wave.
        /// </summary>
        protected void Spawn(TrialRandomDungeonRuleData ruleData)
        {
            List<SpawnPoint> points = spawnPointList.FindAll(m => m != null);
            foreach (IRD_SpawnPointConfigurer configurer in GetComponents<IRD_SpawnPointConfigurer>())
            {
                configurer.OnSpawn(this, ruleData, points);
            }
            foreach (GroupSpawner spawner in groupSpawnerList.ToArray())
            {
                spawner.Init();
                spawner.Spawn();
            }
        }

        public void RegistSpawnPoint(SpawnPoint point)
        {
            if (point != null && !spawnPointList.Contains(point))
            {
                spawnPointList.Add(point);
            }
        }

        public void UnregistSpawnPoint(SpawnPoint point)
        {
            spawnPointList.Remove(point);
        }

        public void RegistGroupSpawnPoint(GroupSpawner spawner)
        {
            if (!groupSpawnerList.Contains(spawner))
            {
                groupSpawnerList.Add(spawner);
            }
        }

        public void UnregistGroupSpawnPoint(GroupSpawner spawner)
        {
            groupSpawnerList.Remove(spawner);
        }

        public void RegistRoomInfo(RD_RoomInfo room)
        {
            if (!roomInfoList.Contains(room))
            {
                roomInfoList.Add(room);
                room.onPlayerEnterCB += OnPlayerEnterRoom;
            }
        }

        public void UnregistRoomInfo(RD_RoomInfo room)
        {
            roomInfoList.Remove(room);
            room.onPlayerEnterCB -= OnPlayerEnterRoom;
            if (RebirthRoom == room)
            {
                RebirthRoom = null;
            }
        }

        void OnPlayerEnterRoom(RD_RoomInfo room)
        {
            if (room.selfRebirth)
            {
                RebirthRoom = room;
            }
        }

        /// <summary>
        /// The floor's task is done (the player reached the finish box): the exit opens.
        /// </summary>
        public virtual void MissionFinished()
        {
        }
    }
}
