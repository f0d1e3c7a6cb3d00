/*
 * A Theme whose Execute does nothing with the executor.
 */
using UnityEngine;

namespace TorroLin
{
    [System.Serializable]
    public class CaveTheme : Theme
    {
        public override void Execute(Executor executor)
        {
        }
    }
}
