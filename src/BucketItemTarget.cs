using System;
using Cyrivan.AimSystemNs;
using Cyrivan.ItemDropNs;
using Cyrivan.ModuleNs;
using UnityEngine;

/// <summary>
/// A breakable bucket of the trial dungeon: aimed at with the bucket aim device, it drops its
/// items when broken and tells BeDestroyed listeners (a BonusTimeItem adds trial time).
/// </summary>
public class BucketItemTarget : DynamicItemTarget
{
    public event Action BeDestroyed;

    public override AimDeviceEnum AimDevice
    {
        get { return AimDeviceEnum.Bucket; }
    }

    public override void OnDropItem(Vector3 pos, float scale)
    {
        Module<ItemDropManager>.Self.DropItemListById(ItemData.DropId, pos, -1f, true, string.Empty, string.Empty, true, 1.75f, false, scale);
    }

    public override void OnDestoryItem(string boomPath)
    {
        if (BeDestroyed != null)
        {
            BeDestroyed();
        }
    }
}
