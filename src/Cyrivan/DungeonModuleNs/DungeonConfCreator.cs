/*
 * Loads three dungeon tables from the local database when the module loads, mapping each row to a
 * small record through the DbField attributes that name its columns. Each load replaces the lists
 * outright, and outside code can read them but not set them.
 */
using System.Collections.Generic;
using Cyrivan.ModuleNs;

namespace Cyrivan.DungeonModuleNs
{
    /// <summary>
    /// The dungeon tables, read once at load: monsters a dungeon may spawn, chests, and herb drops.
    /// </summary>
    public class DungeonConfCreator : Module<DungeonConfCreator>
    {
        /// <summary>
        /// Holds rows of the Dungeon_Monster table as TrialDungeonMonsterConfInfo records, despite
        /// the property's prefix.
        /// </summary>
        public List<TrialDungeonMonsterConfInfo> RandomDungeonMonsterConfList { get; private set; }
        public List<DungeonChestConfInfo> DungeonChestConfList { get; private set; }
        public List<RandomDungeonHerbsConfInfo> RandomDungeonHerbsConfList { get; private set; }

        protected override void OnLoad()
        {
            // Base loading runs before the tables are read.
            base.OnLoad();
            RandomDungeonMonsterConfList = DbReader.Read<TrialDungeonMonsterConfInfo>(LocalDb.cur.ReadFullTable("Dungeon_Monster"));
            DungeonChestConfList = DbReader.Read<DungeonChestConfInfo>(LocalDb.cur.ReadFullTable("Dungeon_Chest"));
            RandomDungeonHerbsConfList = DbReader.Read<RandomDungeonHerbsConfInfo>(LocalDb.cur.ReadFullTable("Dungeon_Herbs"));
        }
    }

    /// <summary>
    /// A Dungeon_Monster row: the actor to spawn and its faction value.
    /// </summary>
    public class TrialDungeonMonsterConfInfo
    {
        [DbReader.DbField("ID", ',')]
        public int ID;
        [DbReader.DbField("ActorID", ',')]
        public int ActorID;
        [DbReader.DbField("Faction", ',')]
        public int Faction;
    }

    /// <summary>
    /// A Dungeon_Chest row: the model path, the drop group and the PlayAnim value.
    /// </summary>
    public class DungeonChestConfInfo
    {
        [DbReader.DbField("ID", ',')]
        public int ID;
        [DbReader.DbField("Model_Path", ',')]
        public string Model_Path;
        [DbReader.DbField("Drop_Group", ',')]
        public int Drop_Group;
        [DbReader.DbField("PlayAnim", ',')]
        public int PlayAnim;
    }

    /// <summary>
    /// A Dungeon_Herbs row: the drop's lifetime, radius, count, drop group, model path and the
    /// distance given in autoPickDistance.
    /// </summary>
    public class RandomDungeonHerbsConfInfo
    {
        [DbReader.DbField("ID", ',')]
        public int ID;
        /// <summary>
        /// Seconds a drop lives.
        /// </summary>
        [DbReader.DbField("Time", ',')]
        public float Time;
        [DbReader.DbField("Radius", ',')]
        public float Radius;
        [DbReader.DbField("Number", ',')]
        public int Number;
        [DbReader.DbField("Drop_Group", ',')]
        public int Drop_Group;
        [DbReader.DbField("Drop_Model_Path", ',')]
        public string Drop_Model_Path;
        [DbReader.DbField("autoPickDistance", ',')]
        public float autoPickDistance;
    }
}
