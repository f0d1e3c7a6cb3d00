/*
 * An object that can be held: shown, picked up, set down at a position, and updated with a
 * position while held.
 */
using UnityEngine;

namespace Cyrivan.HoldNs
{
    public interface IBeHold
    {
        GameObject CurHoldObj { get; }

        void Show();
        void HoldUp();
        void HoldDown(Vector3 layPos, bool showOrnot);
        void OnUpdate(Vector3 postion);
    }
}
