using System.Collections.Generic;
using System.IO;
using Cyrivan.ArchiveNs;
using Cyrivan.ModuleNs;
using Cyrivan.ScenarioNs;
using UnityEngine;

namespace Cyrivan.DungeonModuleNs
{
    /// <summary>
    /// Keeps the dug voxel scenes: when a voxel scene is left its terrain (compressed) is kept in
    /// that scene's VoxelDungeonData, and when it is entered again the terrain and its buildings come
    /// back. Everything goes into the save.
    /// </summary>
    [ModuleRequire(typeof(ScenarioModule))]
    public class VoxelDungeonManager : ArchivableModule<VoxelDungeonManager>
    {
        static readonly string[] VoxelScenes = { Scenes.Voxeldungeon, Scenes.Voxeldungeon2 };

        /// <summary>
        /// The version of the save being read; the current one otherwise.
        /// </summary>
        public int recordVersion = VoxelDungeonConstants.CurVersion;

        private Dictionary<string, VoxelDungeonData> dataDic = new Dictionary<string, VoxelDungeonData>();

        protected override void OnLoad()
        {
            base.OnLoad();
            Module<ScenarioModule>.Self.BeginLoadEventor += OnSceneLeave;
            Module<ScenarioModule>.Self.EndLoadEventor += OnSceneEnter;
        }

        protected override void OnRelease()
        {
            Module<ScenarioModule>.Self.BeginLoadEventor -= OnSceneLeave;
            Module<ScenarioModule>.Self.EndLoadEventor -= OnSceneEnter;
            base.OnRelease();
        }

        protected override void OnInit()
        {
            base.OnInit();
            recordVersion = VoxelDungeonConstants.CurVersion;
            dataDic.Clear();
        }

        public bool IsVoxelScene(string sceneName)
        {
            return System.Array.IndexOf(VoxelScenes, sceneName) >= 0;
        }

        public bool HasVoxelDungeonData(string sceneName)
        {
            VoxelDungeonData data;
            return dataDic.TryGetValue(sceneName, out data) && data.HasVoxelData();
        }

        /// <summary>
        /// The chest points of the scene now loaded; null for another scene.
        /// </summary>
        public List<TreasureSpawnPoint> GetItemPoint(string sceneName)
        {
            if (sceneName != Module<ScenarioModule>.Self.CurrentScenarioName)
            {
                return null;
            }
            return new List<TreasureSpawnPoint>(Object.FindObjectsOfType<TreasureSpawnPoint>());
        }

        /// <summary>
        /// A copy of the building portal entrances of the scene now loaded (none while it has no
        /// data); null for another scene.
        /// </summary>
        public List<DynamicRoomScenePortalEnter> GetDynamicPortalEnterPoint(string sceneName)
        {
            if (sceneName != Module<ScenarioModule>.Self.CurrentScenarioName)
            {
                return null;
            }
            VoxelDungeonData data;
            if (!dataDic.TryGetValue(sceneName, out data))
            {
                return new List<DynamicRoomScenePortalEnter>();
            }
            return new List<DynamicRoomScenePortalEnter>(data.portalEnterList);
        }

        /// <summary>
        /// What is kept of the scene; null for a scene never left.
        /// </summary>
        public VoxelDungeonData GetVoxelDungeonData(string sceneName)
        {
            VoxelDungeonData data;
            dataDic.TryGetValue(sceneName, out data);
            return data;
        }

        private VoxelDungeonData GetOrCreate(string sceneName)
        {
            VoxelDungeonData data;
            if (!dataDic.TryGetValue(sceneName, out data))
            {
                data = new VoxelDungeonData(sceneName);
                dataDic.Add(sceneName, data);
            }
            return data;
        }

        private void OnSceneLeave(ScenarioModule.Arg arg)
        {
            if (!IsVoxelScene(arg.fromSceneName) || VoxelTerrainManager.GetInstance == null)
            {
                return;
            }
            GetOrCreate(arg.fromSceneName).SaveData(VoxelTerrainUtils.GetGZipCompressedData());
        }

        private void OnSceneEnter(ScenarioModule.Arg arg)
        {
            VoxelDungeonData data;
            if (!IsVoxelScene(arg.toScenarioName) || !dataDic.TryGetValue(arg.toScenarioName, out data))
            {
                return;
            }
            if (data.HasVoxelData() && VoxelTerrainManager.GetInstance != null)
            {
                VoxelTerrainUtils.LoadGZipCompressedData(data.GetVoxelData());
            }
            data.GenBuildings();
        }

        protected override void Serialize(BinaryWriter w)
        {
            w.Write(VoxelDungeonConstants.CurVersion);
            w.Write(dataDic.Count);
            foreach (VoxelDungeonData data in dataDic.Values)
            {
                data.Serialize(w);
            }
        }

        protected override void Deserialize(BinaryReader r)
        {
            recordVersion = r.ReadInt32();
            dataDic.Clear();
            int count = r.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                VoxelDungeonData data = new VoxelDungeonData();
                data.Deserialize(r);
                dataDic[data.sceneName] = data;
            }
        }
    }
}
