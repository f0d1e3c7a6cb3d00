using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan.CameraSystemNs
{
    /// <summary>
    /// The third-person camera's distance steps: a DistanceZoomArg asks for a step by index. A
    /// locked step holds until its IsExitLocked release (the last one locked wins); an unlocked
    /// one holds for its step's holdTime. The distance eases to the step's and back to
    /// normalDistance, shared with the controller and the wall protection as the agent's
    /// "Sync_Distance", which goes again once the distance is back.
    /// </summary>
    public class CameraDistanceZoom : BaseCameraComponent
    {
        [System.Serializable]
        public class DistanceStep
        {
            public float distance = 8;
            public float holdTime = 0.5f;
        }

        public List<DistanceStep> steps = new List<DistanceStep>();

        public float normalDistance = 8;

        public float zoomSpeed = 6;

        private readonly List<int> mLockedList = new List<int>();
        private int mRequestedIndex;
        private float mRequestedTime;
        private float? mCurrentDistance;

        public override string Name
        {
            get { return "DistanceZoom"; }
        }

        public override string Tag
        {
            get { return "CameraAdjustment"; }
        }

        protected override void OnReceiveArguments(object[] args)
        {
            DistanceZoomArg arg = CameraUtility.FilterArgument<DistanceZoomArg>(args);
            if (arg == null || arg.Index < 0 || arg.Index >= steps.Count)
            {
                return;
            }

            mLockedList.Remove(arg.Index);
            if (arg.IsLocked)
            {
                mLockedList.Add(arg.Index);
            }
            else if (!arg.IsExitLocked)
            {
                mRequestedIndex = arg.Index;
                mRequestedTime = steps[arg.Index].holdTime;
            }
        }

        protected override void OnPreCameraUpdate(CameraAgent cameraAgent)
        {
            float target = normalDistance;
            if (mLockedList.Count > 0)
            {
                target = steps[mLockedList[mLockedList.Count - 1]].distance;
            }
            else if (mRequestedTime > 0)
            {
                target = steps[mRequestedIndex].distance;
            }
            mRequestedTime -= Time.deltaTime;

            if (!mCurrentDistance.HasValue && target == normalDistance)
            {
                return;
            }

            mCurrentDistance = Mathf.MoveTowards(mCurrentDistance ?? normalDistance, target, zoomSpeed * Time.deltaTime);
            if (mCurrentDistance.Value == normalDistance)
            {
                mCurrentDistance = null;
                cameraAgent.CustomAttributeList.RemoveAll(m => m.Name == "Sync_Distance");
            }
            else
            {
                CameraUtility.SetCustomAttribute(cameraAgent, "Sync_Distance", mCurrentDistance.Value);
            }
        }
    }
}
