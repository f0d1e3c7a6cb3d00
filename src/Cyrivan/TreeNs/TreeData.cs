namespace Cyrivan.TreeNs
{
    /// <summary>
    /// A row of the "TreeChop" table: the tree prefab it belongs to, its hit points, how often a
    /// day it can be shaken and what falls then, and the stump model left after felling.
    /// </summary>
    public class TreeData
    {
        [DbReader.DbField("PrefabName", ',')]
        public string treePrefabName;
        [DbReader.DbField("Hp", ',')]
        public float hp;
        [DbReader.DbField("KickCount", ',')]
        public int kickCount;
        [DbReader.DbField("KickDropId", ',')]
        public int kickDropId;
        /// <summary>
        /// Model under Terrain/Tree/Model/ for the stump; empty when felling leaves nothing.
        /// </summary>
        [DbReader.DbField("RootPile", ',')]
        public string rootPile;

        /// <summary>
        /// treePrefabName's hash, cached by TreesManager for lookups.
        /// </summary>
        public int treeNameHashCode;
    }
}
