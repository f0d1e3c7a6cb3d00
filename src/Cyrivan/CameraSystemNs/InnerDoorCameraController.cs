/*
 * Standard third-person camera with its own name that, after base activation, clears the inherited
 * mIsFreeze flag.
 */
using UnityEngine;

namespace Cyrivan.CameraSystemNs
{
    public class InnerDoorCameraController : StandardThirdPersonCameraController
    {
        public override string Name
        {
            get
            {
                return "InnerDoorCamera";
            }
        }

        protected override void OnActiveEnter(object[] args)
        {
            base.OnActiveEnter(args);
            mIsFreeze = false;
        }
    }
}
