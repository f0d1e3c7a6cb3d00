namespace Cyrivan
{
    /// <summary>
    /// Resources paths the screens share.
    /// </summary>
    public static class ResPath
    {
        /// <summary>
        /// The crafting tabs' icons: equipment, parts, food, furniture, other, then the tab of the
        /// items a mission asks for.
        /// </summary>
        public static readonly string[] ItemTabIcon =
        {
            "Sprites/Synthesis/TabEquipment",
            "Sprites/Synthesis/TabParts",
            "Sprites/Synthesis/TabFood",
            "Sprites/Synthesis/TabFurniture",
            "Sprites/Synthesis/TabOther",
            "Sprites/Synthesis/TabMission",
        };
    }
}
