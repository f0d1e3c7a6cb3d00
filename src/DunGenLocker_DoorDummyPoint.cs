/*
 * Door anchor for the locker pass; an empty idArr accepts any conf.
 */
using UnityEngine;

public class DunGenLocker_DoorDummyPoint : DunGenLocker_BaseDummyPoint
{
    public int[] idArr;
}
