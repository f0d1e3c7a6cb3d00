using System;
using System.Collections.Generic;

namespace Cyrivan.MapNs
{
    /// <summary>
    /// Keeps the things shown on the maps (scene items, actors), in the order they were added,
    /// and tells the map screens of each one added or removed.
    /// </summary>
    public class MapMgr : Singleton<MapMgr>
    {
        public class Arg
        {
            public bool isAdd;
            public IMap iMap;
        }

        public event Action<Arg> eventor;

        private readonly List<IMap> maps = new List<IMap>();

        public int count
        {
            get { return maps.Count; }
        }

        public IMap Get(int index)
        {
            return maps[index];
        }

        /// <summary>
        /// Adding one already kept does nothing.
        /// </summary>
        public void Add(IMap map)
        {
            if (maps.Contains(map))
            {
                return;
            }
            maps.Add(map);
            Raise(true, map);
        }

        public void Remove(IMap map)
        {
            if (maps.Remove(map))
            {
                Raise(false, map);
            }
        }

        private void Raise(bool isAdd, IMap map)
        {
            if (eventor != null)
            {
                eventor(new Arg { isAdd = isAdd, iMap = map });
            }
        }
    }
}
