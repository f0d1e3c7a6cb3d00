using System.Collections.Generic;
using Cyrivan.ModuleNs;

namespace Cyrivan.SpawnNs
{
    /// <summary>
    /// The spawn tables, read at load: plants (their drop and lifetime) and animals (the seasons and
    /// day phases they appear in as bit masks, and their faction).
    /// </summary>
    public class SpawnModule : Module<SpawnModule>
    {
        private static Dictionary<int, SpawnInfoDropItem> plants = new Dictionary<int, SpawnInfoDropItem>();
        private static Dictionary<int, SpawnInfoAnimal> animals = new Dictionary<int, SpawnInfoAnimal>();

        protected override void OnLoad()
        {
            base.OnLoad();
            plants.Clear();
            foreach (SpawnInfoDropItem item in DbReader.Read<SpawnInfoDropItem>(LocalDb.cur.ReadFullTable("Spawn_Plant")))
            {
                plants[item.id] = item;
            }
            animals.Clear();
            foreach (SpawnInfoAnimal animal in DbReader.Read<SpawnInfoAnimal>(LocalDb.cur.ReadFullTable("Spawn_Animal")))
            {
                animals[animal.id] = animal;
            }
        }

        public static SpawnInfoDropItem GetPlantInfo(int id)
        {
            SpawnInfoDropItem item;
            plants.TryGetValue(id, out item);
            return item;
        }

        /// <summary>
        /// Bit n set: appears in season n. 0 for an unknown animal.
        /// </summary>
        public static int GetAnimalSeason(int id)
        {
            SpawnInfoAnimal animal;
            return animals.TryGetValue(id, out animal) ? animal.season : 0;
        }

        /// <summary>
        /// Bit n set: appears in day phase n. 0 for an unknown animal.
        /// </summary>
        public static int GetAnimalTime(int id)
        {
            SpawnInfoAnimal animal;
            return animals.TryGetValue(id, out animal) ? animal.time : 0;
        }

        public static int GetFactionId(int id)
        {
            SpawnInfoAnimal animal;
            return animals.TryGetValue(id, out animal) ? animal.faction : 0;
        }
    }

    public class SpawnInfoAnimal
    {
        [DbReader.DbField("ID", ',')]
        public int id;
        [DbReader.DbField("Season", ',')]
        public int season;
        [DbReader.DbField("Time", ',')]
        public int time;
        [DbReader.DbField("Faction", ',')]
        public int faction;
    }
}
