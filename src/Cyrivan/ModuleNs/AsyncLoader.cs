/*
 * Collects loadable modules, and StartLoad calls each one's Load in the order they were added,
 * then logs one line. The list is not emptied after loading, so a second StartLoad loads
 * everything again unless Clear runs first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan.ModuleNs
{
    /// <summary>
    /// Loads what was added, in the order it was added.
    /// </summary>
    public class AsyncLoader : Singleton<AsyncLoader>
    {
        private List<IAsyncLoad> loads = new List<IAsyncLoad>();

        public void Clear()
        {
            loads.Clear();
        }

        public void Add(IAsyncLoad load)
        {
            loads.Add(load);
        }

        public void StartLoad()
        {
            float total = 0f;
            foreach (IAsyncLoad load in loads)
            {
                load.Load();
                // The total sums each module's reported LoadTime. Nothing is measured here.
                total += load.LoadTime();
            }
            Debug.Log("loaded " + loads.Count + " modules in " + total.ToString("0.000") + " s");
        }
    }
}
