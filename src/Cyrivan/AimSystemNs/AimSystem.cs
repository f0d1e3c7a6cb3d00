using Cyrivan.IntendNs;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan.AimSystemNs
{
    /// <summary>
    /// Where the player aims with the held item. The held item's intend sets the filter (the kind
    /// of target); with a target kind, each update casts from the screen centre along the camera's
    /// view up to AimDistance, and the point hit is the focus point and shows the crosshair. A
    /// target kind with an aim device of its own (the placed stones and buckets) aims through it.
    /// </summary>
    public class AimSystem : Module<AimSystem>
    {
        const float AimDistance = 10f;

        ICrosshair crosshair;

        readonly IAimDevice[] devices = new IAimDevice[(int)AimDeviceEnum.Max];

        public FilterType Filter { get; private set; }

        /// <summary>
        /// The aim device of the filter (AimDeviceEnum, one less than the FilterType); -1 with no
        /// target kind.
        /// </summary>
        public int CurrentAimDeviceId
        {
            get { return (int)Filter - 1; }
        }

        /// <summary>
        /// The aim device of the filter; null where the kind has none.
        /// </summary>
        public IAimDevice CurrentAimDevice
        {
            get
            {
                int id = CurrentAimDeviceId;
                return id >= 0 && id < devices.Length ? devices[id] : null;
            }
        }

        public bool HasFocus { get; private set; }

        public Vector3 FocusPoint { get; private set; }

        public void SetFilter(FilterType filter)
        {
            IAimDevice old = CurrentAimDevice;
            Filter = filter;
            if (old != CurrentAimDevice)
            {
                if (old != null)
                {
                    old.Activate(false);
                }
                if (CurrentAimDevice != null)
                {
                    CurrentAimDevice.Activate(true);
                }
            }
        }

        protected override void OnLoad()
        {
            base.OnLoad();
            devices[(int)AimDeviceEnum.Stone] = new PlaceItemAimDevice();
            devices[(int)AimDeviceEnum.Bucket] = new PlaceItemAimDevice();
            for (int i = 0; i < devices.Length; i++)
            {
                if (devices[i] != null)
                {
                    devices[i].ID = i;
                    devices[i].Init();
                }
            }
        }

        public void SetCrosshair(ICrosshair crosshair)
        {
            this.crosshair = crosshair;
        }

        public void UpdateAimData()
        {
            HasFocus = false;
            Camera camera = Camera.main;
            RaycastHit hit;
            Vector3 point;
            if (CurrentAimDevice != null)
            {
                HasFocus = CurrentAimDevice.AimUpdate(out point);
                FocusPoint = point;
            }
            else if (Filter != FilterType.NoTarget && camera != null
                && Physics.Raycast(camera.transform.position, camera.transform.forward, out hit, AimDistance))
            {
                HasFocus = true;
                FocusPoint = hit.point;
            }

            if (crosshair != null)
            {
                crosshair.Active = HasFocus;
            }
        }
    }
}
