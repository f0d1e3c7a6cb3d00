using System;
using System.Collections.Generic;
using System.IO;
using Cyrivan.ArchiveNs;
using Cyrivan.HomeViewerNs;
using Cyrivan.ItemSystem;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan.HomeNs
{
    /// <summary>
    /// The farm: the units placed on its building grid and the floors laid under them. Each
    /// frame it ticks every unit; it saves them with the farm. The power providers and consumers
    /// on the farm form one power grid, which shares the loads its providers support among its
    /// consumers. Water floors join the units standing on connected water cells into a grid,
    /// which passes nutrient from its providers to its consumers of the same seed type.
    /// </summary>
    public partial class FarmModule : ArchivableUpdatableModule<FarmModule>
    {
        /// <summary>
        /// Metres per cell of the building grid.
        /// </summary>
        public const float CeilSize = 1f;

        class Grid
        {
            public List<object> members = new List<object>();
        }

        List<UnitObjInfo> units = new List<UnitObjInfo>();
        Dictionary<CeilIndex, FarmFloorType> floors = new Dictionary<CeilIndex, FarmFloorType>();
        Dictionary<object, Grid> powerGrids = new Dictionary<object, Grid>();
        Dictionary<object, Grid> waterGrids = new Dictionary<object, Grid>();

        public event Action PowerGridChangedEvent;

        public event Action<UnitObjInfo> UnitRemoveEvent;

        public int Level { get; private set; }

        public List<UnitObjInfo> Units
        {
            get { return units; }
        }

        protected override void OnInit()
        {
            base.OnInit();
            Clear();
            Level = 0;
        }

        protected override void Update()
        {
            foreach (UnitObjInfo info in units.ToArray())
            {
                info.unit.Update();
            }
        }

        public void SetLevel(int level)
        {
            Level = level;
        }

        #region Units and floors
        /// <summary>
        /// Places the unit item becomes at ceil; null when the item is no farm piece or the cell
        /// is taken.
        /// </summary>
        public UnitObjInfo PutUnit(ItemObject item, CeilIndex ceil, Rotation rotation)
        {
            if (GetUnitInfo(ceil) != null)
                return null;
            Unit unit = NewUnit(item.ItemDataId);
            if (unit == null)
                return null;
            unit.Init();
            return AddUnit(unit, ceil, rotation);
        }

        public void RemoveUnit(UnitObjInfo info)
        {
            if (!units.Remove(info))
                return;
            info.unit.Terminate();
            if (info.viewer != null)
                UnityEngine.Object.Destroy(info.viewer.gameObject);
            UpdateGrids();
            if (UnitRemoveEvent != null)
                UnitRemoveEvent(info);
        }

        public UnitObjInfo GetUnitInfo(CeilIndex ceil)
        {
            return units.Find(u => u.ceil.x == ceil.x && u.ceil.y == ceil.y);
        }

        /// <summary>
        /// None takes the floor away.
        /// </summary>
        public void PutFloor(CeilIndex ceil, FarmFloorType type)
        {
            if (type == FarmFloorType.None)
                floors.Remove(ceil);
            else
                floors[ceil] = type;
            UpdateGrids();
        }

        public Vector3 GetCeilPos(CeilIndex ceil)
        {
            return new Vector3(ceil.x * CeilSize, 0f, ceil.y * CeilSize);
        }

        /// <summary>
        /// The unit kind of itemId with its ids set, or null when no kind is made from it.
        /// </summary>
        Unit NewUnit(int itemId)
        {
            ItemObject item = ItemObject.CreateItem(itemId);
            ItemFarmNormalItemCmpt farmItem = item == null ? null : item.GetComponent<ItemFarmNormalItemCmpt>();
            if (farmItem == null)
                return null;
            Unit unit = null;
            if (farmItem.Type == FarmNormalItemType.Automata)
                unit = new AutomataMachine();
            else
                CreateUnit(item, farmItem, ref unit);
            if (unit != null)
            {
                unit.ItemId = itemId;
                unit.SystemId = farmItem.SystemID;
            }
            return unit;
        }

        /// <summary>
        /// Makes the unit of the other kinds (FarmModule.Units.cs).
        /// </summary>
        partial void CreateUnit(ItemObject item, ItemFarmNormalItemCmpt farmItem, ref Unit unit);

        /// <summary>
        /// Shows the unit with its item's model when that model is a UnitViewer.
        /// </summary>
        UnitObjInfo AddUnit(Unit unit, CeilIndex ceil, Rotation rotation)
        {
            UnitObjInfo info = new UnitObjInfo() { unit = unit, ceil = ceil, rotation = rotation };
            units.Add(info);
            GameObject prefab = Resources.Load<GameObject>(ItemFarmNormalItemCmpt.Get(unit.ItemId).ModelPath);
            if (prefab != null && prefab.GetComponent<UnitViewer>() != null)
            {
                GameObject go = UnityEngine.Object.Instantiate(prefab, GetCeilPos(ceil), Quaternion.Euler(0f, (int)rotation * 90f, 0f));
                info.viewer = go.GetComponent<UnitViewer>();
                info.viewer.SetUnit(unit);
            }
            UpdateGrids();
            return info;
        }

        /// <summary>
        /// Drops the units of the game left (they are not taken away: their machines' state is
        /// the new game's or the save's).
        /// </summary>
        void Clear()
        {
            foreach (UnitObjInfo info in units)
            {
                if (info.viewer != null)
                    UnityEngine.Object.Destroy(info.viewer.gameObject);
            }
            units.Clear();
            floors.Clear();
            powerGrids.Clear();
            waterGrids.Clear();
        }
        #endregion

        #region Grids
        void UpdateGrids()
        {
            UpdatePowerGrids();
            UpdateWaterGridsConsumer();
        }

        /// <summary>
        /// The grids of one floor kind: the units on each connected set of its floor cells.
        /// </summary>
        Dictionary<object, Grid> BuildGrids(FarmFloorType type)
        {
            Dictionary<object, Grid> grids = new Dictionary<object, Grid>();
            HashSet<CeilIndex> seen = new HashSet<CeilIndex>();
            foreach (KeyValuePair<CeilIndex, FarmFloorType> floor in floors)
            {
                if (floor.Value != type || seen.Contains(floor.Key))
                    continue;
                Grid grid = new Grid();
                Queue<CeilIndex> open = new Queue<CeilIndex>();
                open.Enqueue(floor.Key);
                seen.Add(floor.Key);
                while (open.Count > 0)
                {
                    CeilIndex c = open.Dequeue();
                    UnitObjInfo info = GetUnitInfo(c);
                    if (info != null)
                    {
                        grid.members.Add(info.unit);
                        grids[info.unit] = grid;
                    }
                    CeilIndex[] next = { new CeilIndex(c.x + 1, c.y), new CeilIndex(c.x - 1, c.y), new CeilIndex(c.x, c.y + 1), new CeilIndex(c.x, c.y - 1) };
                    foreach (CeilIndex n in next)
                    {
                        FarmFloorType t;
                        if (!seen.Contains(n) && floors.TryGetValue(n, out t) && t == type)
                        {
                            seen.Add(n);
                            open.Enqueue(n);
                        }
                    }
                }
            }
            return grids;
        }

        /// <summary>
        /// Re-joins the power grid of the farm's power providers and consumers. A grid whose
        /// consumers draw more loads than its providers support is overloaded: its providers are
        /// told so (and stop); its consumers are powered while the grid has loads and time left.
        /// </summary>
        public void UpdatePowerGrids()
        {
            Grid farmGrid = new Grid();
            powerGrids = new Dictionary<object, Grid>();
            foreach (UnitObjInfo info in units)
            {
                if (info.unit is IPowerProvider || info.unit is IPowerConsumer)
                {
                    farmGrid.members.Add(info.unit);
                    powerGrids[info.unit] = farmGrid;
                }
            }
            foreach (Grid grid in new HashSet<Grid>(powerGrids.Values))
            {
                bool overLoad = LoadCount(grid) > TotalLoadCount(grid);
                foreach (IPowerProvider provider in Members<IPowerProvider>(grid))
                    provider.PowerLoadOver(overLoad);
                bool active = TotalLoadCount(grid) > 0 && SurplusTime(grid) > 0;
                foreach (IPowerConsumer consumer in Members<IPowerConsumer>(grid))
                    consumer.PowerActive(active);
            }
            if (PowerGridChangedEvent != null)
                PowerGridChangedEvent();
        }

        /// <summary>
        /// Fills each water consumer's need from the providers of its grid with its seed type.
        /// </summary>
        public void UpdateWaterGridsConsumer()
        {
            waterGrids = BuildGrids(FarmFloorType.Water);
            foreach (Grid grid in new HashSet<Grid>(waterGrids.Values))
            {
                foreach (IWaterConsumer consumer in Members<IWaterConsumer>(grid))
                {
                    float need = consumer.GetCurrentNeedNutrient();
                    foreach (IWaterProvider provider in Members<IWaterProvider>(grid))
                    {
                        if (need <= 0)
                            break;
                        if (provider.GetSeedType() != consumer.GetSeedType())
                            continue;
                        float give = Mathf.Min(need, provider.GetSurplusNutrient());
                        if (give <= 0)
                            continue;
                        provider.ConsumeByWaterGrid(give);
                        consumer.AddNutrientByWaterGrid(give);
                        need -= give;
                    }
                }
            }
        }

        static List<T> Members<T>(Grid grid) where T : class
        {
            List<T> list = new List<T>();
            foreach (object member in grid.members)
            {
                T t = member as T;
                if (t != null)
                    list.Add(t);
            }
            return list;
        }

        static int LoadCount(Grid grid)
        {
            int count = 0;
            foreach (IPowerConsumer consumer in Members<IPowerConsumer>(grid))
                count += consumer.GetLoadCount();
            return count;
        }

        static int TotalLoadCount(Grid grid)
        {
            int count = 0;
            foreach (IPowerProvider provider in Members<IPowerProvider>(grid))
                count += provider.GetLoadCount();
            return count;
        }

        /// <summary>
        /// The longest time one of the grid's providers can still run.
        /// </summary>
        static float SurplusTime(Grid grid)
        {
            float time = 0f;
            foreach (IPowerProvider provider in Members<IPowerProvider>(grid))
                time = Mathf.Max(time, provider.GetSurplusTime());
            return time;
        }

        /// <summary>
        /// A handle for the queries below that follows the provider to whatever grid it stands on
        /// (none: no loads, no time).
        /// </summary>
        public object GetPowerGridHandleByProvider(IPowerProvider provider)
        {
            return provider;
        }

        public object GetPowerGridHandleByConsumer(IPowerConsumer consumer)
        {
            return consumer;
        }

        Grid GridOf(object handle)
        {
            Grid grid;
            if (handle == null || !powerGrids.TryGetValue(handle, out grid))
                return null;
            return grid;
        }

        public int GetPowerGridLoadCount(object handle)
        {
            Grid grid = GridOf(handle);
            return grid == null ? 0 : LoadCount(grid);
        }

        public int GetPowerGridTotalLoadCount(object handle)
        {
            Grid grid = GridOf(handle);
            return grid == null ? 0 : TotalLoadCount(grid);
        }

        /// <summary>
        /// Game minutes the handle's grid can still supply; 0 while it supports fewer loads than
        /// it draws.
        /// </summary>
        public float GetPowerGridSurplusTime(object handle)
        {
            Grid grid = GridOf(handle);
            if (grid == null || LoadCount(grid) > TotalLoadCount(grid))
                return 0f;
            return SurplusTime(grid);
        }
        #endregion

        #region Archive
        /// <summary>
        /// Level, floors (cell, kind), then each unit: item id, cell, rotation and its own state,
        /// length-prefixed so a unit whose kind can't be made is skipped.
        /// </summary>
        protected override void Serialize(BinaryWriter w)
        {
            w.Write(Level);
            w.Write(floors.Count);
            foreach (KeyValuePair<CeilIndex, FarmFloorType> floor in floors)
            {
                w.Write(floor.Key.x);
                w.Write(floor.Key.y);
                w.Write((int)floor.Value);
            }
            w.Write(units.Count);
            foreach (UnitObjInfo info in units)
            {
                w.Write(info.unit.ItemId);
                w.Write(info.ceil.x);
                w.Write(info.ceil.y);
                w.Write((int)info.rotation);
                MemoryStream stream = new MemoryStream();
                info.unit.Serialize(new BinaryWriter(stream));
                w.Write((int)stream.Length);
                w.Write(stream.ToArray());
            }
        }

        protected override void Deserialize(BinaryReader r)
        {
            Clear();
            Level = r.ReadInt32();
            int floorCount = r.ReadInt32();
            for (int i = 0; i < floorCount; i++)
            {
                CeilIndex ceil = new CeilIndex(r.ReadInt32(), r.ReadInt32());
                floors[ceil] = (FarmFloorType)r.ReadInt32();
            }
            int unitCount = r.ReadInt32();
            for (int i = 0; i < unitCount; i++)
            {
                int itemId = r.ReadInt32();
                CeilIndex ceil = new CeilIndex(r.ReadInt32(), r.ReadInt32());
                Rotation rotation = (Rotation)r.ReadInt32();
                byte[] state = r.ReadBytes(r.ReadInt32());
                Unit unit = NewUnit(itemId);
                if (unit == null)
                {
                    Debug.LogError("Farm unit of item " + itemId + " can't be made, dropped");
                    continue;
                }
                unit.Deserialize(new BinaryReader(new MemoryStream(state)));
                AddUnit(unit, ceil, rotation);
            }
        }
        #endregion
    }
}
