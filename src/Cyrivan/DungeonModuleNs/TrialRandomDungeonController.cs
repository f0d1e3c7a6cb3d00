using System.Collections.Generic;
using Cyrivan.ModuleNs;
using Cyrivan.OverrideDunGenPackage;
using LinqTools;
using Fenbemex.ExMethod.Collection;
using UnityEngine;

namespace Cyrivan.DungeonModuleNs
{
    /// <summary>
    /// The "TrialDungeon" scene's controller: on Start it builds the current floor of the trial run
    /// (begin room, middle rooms of the difficulty's groups, the end room or on the last floor a boss
    /// room), fills the spawn points and starts the rule.
    /// </summary>
    public class TrialRandomDungeonController : RandomDungeonController
    {
        public static new TrialRandomDungeonController Instance { get; private set; }

        public OverrideDunGen_Room beginRoom;
        public OverrideDunGen_Room endRoom;
        /// <summary>
        /// Resources path of the RoomGroupMgr holding the middle rooms by difficulty.
        /// </summary>
        public string roomGroupPath = "TrialRandomDungeon/RoomGroup";
        public int branchCount;
        public int branchLength;
        /// <summary>
        /// Tries before giving up on a floor layout.
        /// </summary>
        public int generateTries = 5;

        public int CurrentFloor
        {
            get { return Module<TrialRandomDungeonManager>.Self.CurFloor; }
        }

        protected override void Awake()
        {
            base.Awake();
            Instance = this;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (Instance == this)
            {
                Instance = null;
            }
        }

        void Start()
        {
            TrialRandomDungeonManager mgr = Module<TrialRandomDungeonManager>.Self;
            mgr.controller = this;

            List<OverrideDunGen_Room> middleRooms = mgr.GetRoomList(roomGroupPath);
            OverrideDunGen_Room end = endRoom;
            if (mgr.IsBossFloor())
            {
                end = mgr.GetBossRoom().RandomSelect();
            }
            OverrideDunGen.GenerateInfo info = new OverrideDunGen.GenerateInfo
            {
                BeginRoom = beginRoom,
                EndRoom = end,
                MiddleRooms = middleRooms.ToArray(),
                BranchMiddleRooms = middleRooms.ToArray(),
                DungeonLength = mgr.curMaxLength + 1,
                BranchCount = branchCount,
                BranchLentgh = branchLength,
                Seed = OverrideDunGen.GenerateInfo.INVALID_SEED,
            };
            bool done = false;
            for (int i = 0; i < generateTries && !done; i++)
            {
                done = Generate(info);
            }
            if (!done)
            {
                Debug.LogError("trial dungeon floor could not be built: " + mgr.CurFloor);
                return;
            }
            if (DunGen.MainPathRoomList.Count > 1)
            {
                mgr.AddFirstRoom(DunGen.MainPathRoomList[1].name);
            }

            Spawn(mgr.basicRule);
            mgr.InitRule();
            mgr.ShowUI();
        }

        public override void MissionFinished()
        {
            TrialRandomDungeonManager mgr = Module<TrialRandomDungeonManager>.Self;
            if (mgr.nextFloorEntrance != null)
            {
                mgr.nextFloorEntrance.OpenTheEntrance();
            }
            mgr.SetNextFloorOpen();
        }
    }
}
