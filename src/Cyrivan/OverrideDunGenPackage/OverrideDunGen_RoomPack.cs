using UnityEngine;

namespace Cyrivan.OverrideDunGenPackage
{
    /// <summary>
    /// A list of rooms kept as one asset (the trial dungeon's boss rooms).
    /// </summary>
    public class OverrideDunGen_RoomPack : ScriptableObject
    {
        public OverrideDunGen_Room[] rooms;
    }
}
