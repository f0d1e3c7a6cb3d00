/*
 * Contract for an aim device: it is initialised, updated to yield an aim point through an out
 * parameter, activated or deactivated, and terminated. It also exposes tooltip and angle checks.
 */
using UnityEngine;

namespace Cyrivan.AimSystemNs
{
    public interface IAimDevice
    {
        int    ID { get; set; }

        void Init();
        bool AimUpdate(out Vector3 aimTargetPoint);
        void Teminate();
        void Activate(bool active);
		
		Vector3	GetTooltipPos ();
		bool	HasTooltip ();

        bool IgnoreAngle();
    }
}
