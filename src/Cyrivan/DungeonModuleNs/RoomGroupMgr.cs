/*
 * Inspector-held grouping: a manager lists room level groups, and each group pairs a Level number
 * with a list of rooms.
 */
using UnityEngine;
using System.Collections.Generic;
using Cyrivan.OverrideDunGenPackage;

namespace Cyrivan.DungeonModuleNs
{
    public class RoomGroupMgr : MonoBehaviour
    {
        public List<RoomLevelGroup> roomLevelGroupList;
    }

    public class RoomLevelGroup : MonoBehaviour
    {
        public int Level;

        public List<OverrideDunGen_Room> roomGroup;
    }
}
