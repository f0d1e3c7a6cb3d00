using UnityEngine;

public class DunGenLocker_KeyDummyPoint : DunGenLocker_BaseDummyPoint
{
    /// <summary>
    /// Must share an id with the door point to hold its key.
    /// </summary>
    public int[] idArr;
    [HideInInspector]
    public bool isPlaced = false;
}
