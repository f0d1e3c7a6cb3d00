/*
 * Moves the camera along the children of a named scene object. Arguments load the points and reset
 * progress, and OnPostCameraUpdate spends distance travelled at a fixed speed across the segments,
 * interpolating position and rotation. It then holds at the last point and runs the finish
 * callback once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan.CameraSystemNs
{
    /// <summary>
    /// Follows a camera path of the scene (a dungeon's close-up): the object named by the
    /// CameraFollowPathArg's PathId, its children in order as the points. The view moves from
    /// point to point at speed, turning as the points do, holds at the last and calls OnFinishedCB;
    /// StopFollowPath gives the view back to the controller.
    /// </summary>
    public class CameraFollowPath : BaseCameraComponent
    {
        /// <summary>
        /// World units per second along the path.
        /// </summary>
        public float speed = 5;

        private readonly List<Transform> mPointList = new List<Transform>();
        private Action mOnFinishedCB;
        private int mPointIndex;
        private float mTravelled;

        public override string Name
        {
            get { return "FollowPath"; }
        }

        public override string Tag
        {
            get { return "Function"; }
        }

        /// <summary>
        /// Turns itself on at Init, so it always runs; an empty point list makes each update do
        /// nothing.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            EnableComponent();
        }

        protected override void OnReceiveArguments(object[] args)
        {
            CameraFollowPathArg arg = CameraUtility.FilterArgument<CameraFollowPathArg>(args);
            if (arg == null)
            {
                return;
            }

            // Cleared before the Enable check, so an argument with Enable false stops any path in
            // progress.
            mPointList.Clear();
            if (!arg.Enable)
            {
                return;
            }

            // GameObject.Find matches only active objects, so an inactive path object counts as
            // missing.
            GameObject path = GameObject.Find(arg.PathId);
            if (path == null)
            {
                Debug.LogWarning("No camera path named " + arg.PathId);
                return;
            }

            // Children are taken in sibling order; a path with no children leaves the list empty.
            for (int i = 0; i < path.transform.childCount; i++)
            {
                mPointList.Add(path.transform.GetChild(i));
            }
            mOnFinishedCB = arg.OnFinishedCB;
            mPointIndex = 0;
            mTravelled = 0;
        }

        protected override void OnPostCameraUpdate(CameraAgent cameraAgent)
        {
            if (mPointList.Count == 0)
            {
                return;
            }

            // Example: points at z 0, 3 and 5, speed 5 and a frame of 0.8 gives 4 travelled. The
            // first segment of 3 is used up, leaving 1 on the second segment of 2, so t = 0.5.
            mTravelled += speed * Time.deltaTime;
            while (mPointIndex < mPointList.Count - 1)
            {
                float length = Vector3.Distance(mPointList[mPointIndex].position, mPointList[mPointIndex + 1].position);
                // A zero-length segment fails this test and is skipped, so the division below
                // never uses a zero length.
                if (mTravelled < length)
                {
                    Transform from = mPointList[mPointIndex];
                    Transform to = mPointList[mPointIndex + 1];
                    float t = mTravelled / length;
                    cameraAgent.Position = Vector3.Lerp(from.position, to.position, t);
                    cameraAgent.Rotation = Quaternion.Lerp(from.rotation, to.rotation, t);
                    return;
                }

                mTravelled -= length;
                mPointIndex++;
            }

            // Reached when the segments are used up, or at once for a single point; the view is
            // then held here every frame.
            Transform last = mPointList[mPointList.Count - 1];
            cameraAgent.Position = last.position;
            cameraAgent.Rotation = last.rotation;
            if (mOnFinishedCB != null)
            {
                Action onFinished = mOnFinishedCB;
                // Cleared before the call, so it fires only once and the callback may start a new
                // path.
                mOnFinishedCB = null;
                onFinished();
            }
        }
    }
}
