using UnityEngine;

public class DunGenLocker_KeyDummyPoint : DunGenLocker_BaseDummyPoint
{
    /// <summary>
    /// Must share an id with the door point to hold its key, unless that point accepts any conf.
    /// </summary>
    public int[] idArr;
    [HideInInspector]
    public bool isPlaced = false;
}
