using UnityEngine;

namespace Cyrivan.AimSystemNs
{
    /// <summary>
    /// Aims at the placed breakable items (stones, buckets): the point the view's centre hits
    /// within reach, and the item there, if any, as the receiver of the held tool's blows.
    /// </summary>
    public class PlaceItemAimDevice : IAimDevice
    {
        const float AimDistance = 10f;

        public int ID { get; set; }

        public DynamicItemTarget ClashReceiver { get; private set; }

        public void Init()
        {
            ClashReceiver = null;
        }

        public bool AimUpdate(out Vector3 aimTargetPoint)
        {
            aimTargetPoint = Vector3.zero;
            ClashReceiver = null;
            Camera camera = Camera.main;
            RaycastHit hit;
            if (camera == null || !Physics.Raycast(camera.transform.position, camera.transform.forward, out hit, AimDistance))
            {
                return false;
            }
            aimTargetPoint = hit.point;
            ClashReceiver = hit.collider.GetComponentInParent<DynamicItemTarget>();
            return true;
        }

        public void Teminate()
        {
            ClashReceiver = null;
        }

        public void Activate(bool active)
        {
            if (!active)
            {
                ClashReceiver = null;
            }
        }

        public Vector3 GetTooltipPos()
        {
            return ClashReceiver != null ? ClashReceiver.transform.position : Vector3.zero;
        }

        public bool HasTooltip()
        {
            return ClashReceiver != null;
        }

        public bool IgnoreAngle()
        {
            return false;
        }
    }
}
