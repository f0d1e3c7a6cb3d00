/*
 * Records a voxel dungeon scene: its voxel bytes, the buildings placed in it with their
 * DStoneItemCtr group ids, and the portals those buildings contain. AddBuilding registers a newly
 * placed building and creates groups for it. GenBuildings rebuilds the saved buildings and reloads
 * their groups, and a group-destroy event removes that id from its building. Serialize and
 * Deserialize store the scene name, voxel bytes and buildings; portals are not stored and are
 * gathered again as buildings are created.
 */
using System.IO;

using System.Collections.Generic;
using UnityEngine;

using Cyrivan.ItemDropNs;
using Cyrivan.ModuleNs;

namespace Cyrivan.DungeonModuleNs
{
    public struct BuildingInfo
    {
        public string path;
        public Vector3 pos;
        public Vector3 rot;
        /// <summary>
        /// A List is a reference, so copies of this struct share one groupId list; OnGroupDestroyed
        /// relies on that when it edits a foreach copy.
        /// </summary>
        public List<int> groupId;

        public BuildingInfo(string path, Vector3 pos, Vector3 rot, List<int> groupId)
        {
            this.path = path;
            this.pos = pos;
            this.rot = rot;
            this.groupId = groupId;
        }
    }

	public class VoxelDungeonData
	{
		public byte[] voxelData;
		public string sceneName = string.Empty;
		public List<BuildingInfo> buildingList = new List<BuildingInfo>();

		public List<Cyrivan.DynamicRoomScenePortalEnter> portalEnterList = new List<DynamicRoomScenePortalEnter>();

		public VoxelDungeonData()
		{
		}

		public VoxelDungeonData(string sceneName)
		{
			this.sceneName = sceneName;
		}

		public void SaveData(byte[] voxelData)
		{
			this.voxelData = voxelData;
			// Clears the collected portals; they are gathered again as buildings are created.
			portalEnterList.Clear();
		}

		public byte[] GetVoxelData()
		{
			return voxelData;
		}

		public bool HasVoxelData()
		{
			return voxelData != null;
		}

		public void ResetAllData()
		{
			// Drops the voxel bytes, the scene's drops and every group owned by a building,
			// leaving an empty record.
			voxelData = null;
			Module<ItemDropManager>.Self.ClearDropItem(sceneName);
			foreach (var building in buildingList)
			{
				foreach (var groupId in building.groupId)
				{
                    Module<DynamicItemMgr>.Self.RemoveGroup(groupId);
                }
			}
            buildingList.Clear();
			portalEnterList.Clear();
		}

		public List<GameObject> GenBuildings()
		{
			List<GameObject> buildingGoList = new List<GameObject>();
			foreach (var building in buildingList)
			{
                GameObject buildingObj0 = Resources.Load<GameObject>(building.path);
				if (buildingObj0 == null)
				{
					Debug.LogError("prefab not exist! " + building.path);
					continue;
				}
				GameObject buildingGo = Object.Instantiate(buildingObj0);
				buildingGo.transform.position = building.pos;
				buildingGo.transform.eulerAngles = building.rot;

                var dSICs = buildingGo.GetComponentsInChildren<DStoneItemCtr>();
                // The i-th group id goes to the i-th DStoneItemCtr in the building; when the
                // prefab has fewer controllers, an empty child object gets a new one. The destroy
                // handler is hooked only when LoadGroup succeeds.
                for (int i = 0; i < building.groupId.Count; ++i)
                {
                    DStoneItemCtr dSIC;
                    if (dSICs.Length > i)
                    {
                        dSIC = dSICs[i];
                    }
                    else
                    {
                        GameObject go = new GameObject();
                        go.transform.SetParent(buildingGo.transform);
                        dSIC = go.AddComponent<DStoneItemCtr>();
                    }
                    if (dSIC.LoadGroup(building.groupId[i]))
                    {
                        dSIC.OnGroupDestroy += OnGroupDestroyed;
                    }
                }

				portalEnterList.AddRange(buildingGo.GetComponentsInChildren<DynamicRoomScenePortalEnter>());

				buildingGoList.Add(buildingGo);
			}
			return buildingGoList;
		}

        private void OnGroupDestroyed(int groupId)
        {
            foreach(var building in buildingList)
            {
                if (building.groupId.Contains(groupId))
                {
                    building.groupId.Remove(groupId);
                    // Stops at the first building that holds the id.
                    return;
                }
            }
        }

		public void AddBuilding(string path, GameObject go)
		{
            var dSICs = go.GetComponentsInChildren<DStoneItemCtr>();
            List<int> groupIds = new List<int>();
            foreach (var dSIC in dSICs)
            {
                // Each controller gets a new group id, saved with the building's position and
                // rotation.
                groupIds.Add(dSIC.AddGroup());
                dSIC.OnGroupDestroy += OnGroupDestroyed;
            }
            buildingList.Add(new BuildingInfo(path, go.transform.position, go.transform.eulerAngles, groupIds));

            portalEnterList.AddRange(go.GetComponentsInChildren<DynamicRoomScenePortalEnter>());
        }

		public void Serialize(BinaryWriter w)
		{
			w.Write(sceneName);
			// A null array is written as length 0, and Deserialize turns length 0 back into null,
			// so an empty array also loads as null.
			if (voxelData == null)
			{
				w.Write(0);
			}
			else
			{
				w.Write(voxelData.Length);
				w.Write(voxelData);
			}

			w.Write(buildingList.Count);
            foreach (var building in buildingList)
            {
				w.Write(building.path);
				IO.WriteVector3(w, building.pos);
				IO.WriteVector3(w, building.rot);
				IO.WriteIntList(w, building.groupId);
			}
		}

		public void Deserialize(BinaryReader r)
		{
			sceneName = r.ReadString();
			int length0 = r.ReadInt32();
			if (length0 > 0)
			{
				byte[] _voxelData = r.ReadBytes(length0);
				// VoxelDungeonManager.recordVersion must be set before this runs. Records older
				// than Version_CompressVoxelData have their voxel bytes GZip-compressed on load;
				// newer records are kept as read.
				if (Cyrivan.ModuleNs.Module<VoxelDungeonManager>.Self.recordVersion < VoxelDungeonConstants.Version_CompressVoxelData)
				{
					voxelData = GZip.Compress(_voxelData);
				}
				else
				{
					voxelData = _voxelData;
				}
			}
			else
			{
				voxelData = null;
			}

			buildingList.Clear();
			length0 = r.ReadInt32();
            // Before Version_BrokenBuilding, each building was stored as a path and three floats;
            // those entries are read and discarded, so old records load with no buildings.
            if (Cyrivan.ModuleNs.Module<VoxelDungeonManager>.Self.recordVersion < VoxelDungeonConstants.Version_BrokenBuilding)
            {
                for (int i = 0; i < length0; ++i)
                {
                    r.ReadString();
                    r.ReadSingle();
                    r.ReadSingle();
                    r.ReadSingle();
                }
            }
            else
            {
                for (int i = 0; i < length0; ++i)
                {
                    buildingList.Add(new BuildingInfo(r.ReadString(), IO.ReadVector3(r), IO.ReadVector3(r), IO.ReadIntList(r)));
                }
            }
		}
	}

	public class VoxelDungeonConstants
	{
		public const int Version000 = 201709300;
		public const int Version_CompressVoxelData = 201710250;
        public const int Version_BrokenBuilding = 201712070;
        /// <summary>
        /// Equals the newest format constant.
        /// </summary>
        public const int CurVersion = 201712070;
	}
}
