/*
 * How a dropped item behaves: normal or pick-up.
 */
using UnityEngine;

namespace Cyrivan.ItemDropNs
{
    public enum ItemDropType
    {
        Normal,
        PickUp,
    }
}
