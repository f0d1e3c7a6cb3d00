using Cyrivan.IntendNs;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan.AimSystemNs
{
    /// <summary>
    /// Where the player aims with the held item. The held item's intend sets the filter (the kind
    /// of target); with a target kind, each update casts from the screen centre along the camera's
    /// view up to AimDistance, and the point hit is the focus point and shows the crosshair.
    /// </summary>
    public class AimSystem : Module<AimSystem>
    {
        const float AimDistance = 10f;

        ICrosshair crosshair;

        public FilterType Filter { get; private set; }

        /// <summary>
        /// The aim device of the filter (AimDeviceEnum, one less than the FilterType); -1 with no
        /// target kind.
        /// </summary>
        public int CurrentAimDeviceId
        {
            get { return (int)Filter - 1; }
        }

        public bool HasFocus { get; private set; }

        public Vector3 FocusPoint { get; private set; }

        public void SetFilter(FilterType filter)
        {
            Filter = filter;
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
            if (Filter != FilterType.NoTarget && camera != null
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
