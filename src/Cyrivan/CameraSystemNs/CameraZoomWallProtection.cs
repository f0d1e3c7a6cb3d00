/*
 * Keeps the camera in front of walls that lie between it and its focus point, running after each
 * camera update. A ray from the focus toward the camera finds a blocking surface; if that ray
 * misses, a cone of line casts from the camera is tried. The camera is then pulled in front of the
 * surface, stepped inward until a sphere of free space fits, and optionally raised. Thin obstacles
 * can be ignored when probes on either side of the ray pass. A back-lerp stage limits how fast the
 * camera moves away from the focus again, and the settings for the screen shape are chosen once in
 * Init.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan.CameraSystemNs
{
    /// <summary>
    /// 鼠标中键缩放时的墙壁遮挡保护
    /// </summary>
    public class CameraZoomWallProtection : GenericBaseCameraComponent
    {
        /// <summary>
        /// Layers tested by every raycast, linecast and sphere check in this component.
        /// </summary>
        public LayerMask layerMask;

        /// <summary>
        /// Fraction of the remaining gap covered per frame when the camera is allowed to move back
        /// out.
        /// </summary>
        public float backLerp = 0.2f;

        /// <summary>
        /// Seconds to wait after a wall push before moving back out may start.
        /// </summary>
        public float backLerpWaitTime = 1f;

        /// <summary>
        /// Ray length used unless the agent carries a Sync_Distance attribute and useSoloDistance
        /// is false.
        /// </summary>
        public float raycastDistance = 8;

        public bool useSoloDistance;

        public Vector3 focusObjectOffset;

        /// <summary>
        /// Written each frame with the distance actually used; Dispose resets it to 0.
        /// </summary>
        public float debug_raycastDistance = 8;

        public ObstacleSettings obstacleSettings;

        public LittleObstacleSetting littleObstacleSetting;

        public RiseSetting riseSetting = new RiseSetting();


        public bool isDebug;

        public bool isDrawGizmos = true;

        /// <summary>
        /// One of the three entries in obstacleSettings, picked by aspect ratio in Init.
        /// </summary>
        private ObstacleSetting mTargetObstacleSetting;

        /// <summary>
        /// Accumulated rise offset. It grows on frames where rising is allowed and otherwise stays
        /// as it is, so the camera keeps the height it has reached.
        /// </summary>
        private Vector3? mCurrentCameraRiseOffset;

        private Vector3? mDebugSpherePosition;

        /// <summary>
        /// Camera position after the last update. It is null on the first frame and after
        /// unpausing, and in both cases the back-lerp treats the current position as the last one.
        /// </summary>
        private Vector3? mLastFrameCameraPosition;

        /// <summary>
        /// Countdown in seconds before the back-lerp may move outward; a wall push resets it to
        /// backLerpWaitTime.
        /// </summary>
        private float mBackLerpWait;


        private Vector3 FocusPosition
        {
            get { return mFocusTransform.position + focusObjectOffset; }
        }

        public override string Name
        {
            get { return "ZoomWallProtection"; }
        }

        public override string Tag
        {
            get { return "CameraAdjustment"; }
        }

        protected override void Init()
        {
            base.Init();
            // Width over height. For example, 1920/1080 gives about 1.78, which falls inside (1.7,
            // 1.8) and selects the 16:9 set. 1024/768 gives 1.33 and takes the 4:3 set. A ratio of
            // 1.6, or anything from 1.8 up, falls to the 16:10 set.
            float dpi = (float)Screen.width / (float)Screen.height;

            if (isDebug)
                Debug.Log("dpi: " + dpi + " width: " + Screen.width + " height: " + Screen.height);

            if (dpi > 1.7f && dpi < 1.8f)
            {
                mTargetObstacleSetting = obstacleSettings._16_9;
                if (isDebug)
                    Debug.Log("Current Resolution Ratio 16:9.");
                return;
            }
            else if (dpi < 1.4f)
            {
                mTargetObstacleSetting = obstacleSettings._4_3;
                if (isDebug)
                    Debug.Log("Current Resolution Ratio 4:3.");
                return;
            }
            else
            {
                mTargetObstacleSetting = obstacleSettings._16_10;
                if (isDebug)
                    Debug.Log("Current Resolution Ratio 16:10 or other.");
                return;
            }
        }

        protected override void Dispose()
        {
            base.Dispose();

            debug_raycastDistance = 0;
            littleObstacleSetting.debug_detectEndRadius = 0;
        }

        /// <summary>
        /// Forgetting the last position on resume keeps the back-lerp from comparing against a
        /// position from before the pause.
        /// </summary>
        protected override void OnPause(bool isPause)
        {
            if (!isPause)
                mLastFrameCameraPosition = null;
        }

        protected override void OnPostCameraUpdate(CameraAgent cameraAgent)
        {
            if (!mIsEnable)
                return;

            bool ischanged = false;

            // This vector points from the focus point out to where the camera update placed the
            // camera.
            Vector3 dir = cameraAgent.Position - FocusPosition;
            Vector3 dirNormalized = dir.normalized;

            RaycastHit hit = new RaycastHit();
            Ray ray = new Ray(FocusPosition, dirNormalized);

            float finalDistance = GetFinalDistance(cameraAgent);

            debug_raycastDistance = finalDistance;

            // If the direct ray finds nothing, the cone probe from the camera back toward the
            // focus looks for nearby walls. When neither finds anything, hit stays default and
            // hit.transform is null.
            if (!Physics.Raycast(ray, out hit, finalDistance, layerMask, QueryTriggerInteraction.Ignore))
                ConeCast(new Ray(cameraAgent.Position, -dirNormalized), mTargetObstacleSetting.coneRadius, out hit, mTargetObstacleSetting.coneLength, layerMask);

            if (isDebug)
            {
                Debug.DrawRay(FocusPosition, dirNormalized * finalDistance, hit.transform == null ? Color.green : Color.red);
                Debug.DrawRay(hit.point, Vector3.forward * 0.3f, Color.cyan);
            }

            mDebugSpherePosition = null;

            if (hit.transform != null)
            {
                // Pull-in margin: the near clip plane plus the setting's innerOffset, which keeps
                // the near plane on the focus side of the wall. For example, a near plane of 0.3
                // and an innerOffset of 0.2 put the camera 0.5 in front of the hit point.
                float innerOffset = cameraAgent.NearClipPlane + mTargetObstacleSetting.innerOffset;
                Vector3 targetPos = cameraAgent.Position;

                #region
                // The thin-obstacle test probes at the ray distance minus the margin. When it
                // passes, the camera keeps its position despite the hit.
                bool ignoreBarrierDetection = IgnoreBarrierDetection(ray, finalDistance - innerOffset, hit.point);
                if (!ignoreBarrierDetection)
                {
                    // The camera moves to the hit point, backed off toward the focus by the
                    // margin. SphereFix then steps it further inward in 0.02 steps, at most 500 of
                    // them (10 units), until a sphereRadius ball fits.
                    dir = hit.point - FocusPosition;
                    Vector3 innerOffsetVec = -dir.normalized * innerOffset;
                    targetPos = hit.point + innerOffsetVec;

                    targetPos = SphereFix(targetPos, ray, finalDistance, mTargetObstacleSetting, 0.02f, 500);
                    mDebugSpherePosition = targetPos;

                    ischanged = true;
                }

                #endregion

                #region CameraRiseComponent
                if (riseSetting.cameraRise)
                {
                    Vector3 cameraRiseOffset = mCurrentCameraRiseOffset.GetValueOrDefault();
                    // Up is the reverse of gravity. Each frame adds cameraRiseVelocity times
                    // deltaTime; for example, 1.5 at 60 fps adds 0.025.
                    Vector3 targetOffset = -Physics.gravity.normalized;
                    Vector3 currentOffset = cameraRiseOffset + targetOffset * riseSetting.cameraRiseVelocity * Time.deltaTime;
                    Vector3 finalPos = targetPos + currentOffset;

                    // 摄像机上升结束条件
                    bool enableRise = Vector3.Distance(finalPos, targetPos) <= riseSetting.cameraRiseLimit;
                    // Rising continues only while three things hold: the total offset stays within
                    // cameraRiseLimit, a ray from the focus toward the raised spot still hits
                    // something, and no layer geometry lies within cameraRiseCheckSphereRadius of
                    // the current camera.
                    Vector3 raycastDir = finalPos - FocusPosition;
                    enableRise &= Physics.Raycast(new Ray(FocusPosition, raycastDir), out hit, finalDistance, layerMask);

                    // CheckSphere
                    bool isOverlap = Physics.CheckSphere(SourceCamera.transform.position, riseSetting.cameraRiseCheckSphereRadius, layerMask);
                    enableRise &= !isOverlap;

                    if (enableRise)
                    {
                        cameraRiseOffset = currentOffset;
                        mCurrentCameraRiseOffset = currentOffset;
                    }
                    // The stored offset is applied even on frames where it did not grow.
                    targetPos += cameraRiseOffset;
                }
                #endregion
                cameraAgent.Position = targetPos;
            }

            #region BackLerp

            // On the first frame the last position equals the current one, so both distances match
            // and no back-lerp happens.
            if (!mLastFrameCameraPosition.HasValue)
                mLastFrameCameraPosition = cameraAgent.Position;
            float lastFrameDistance = Vector3.Distance(mLastFrameCameraPosition.Value, FocusPosition);
            float dstDistance = Vector3.Distance(cameraAgent.Position, FocusPosition);
            float tolerance = 0.001f;

            // Only outward movement beyond 0.001 is slowed; moving inward or staying put takes
            // effect at once.
            if (dstDistance - lastFrameDistance > tolerance)
            {
                mBackLerpWait -= Time.smoothDeltaTime;
                float backDistance = 0;
                // While waiting, the lerp factor of 0 keeps the previous distance. After the wait,
                // each frame covers backLerp of the gap; for example, a last distance of 2, a
                // target of 4 and a backLerp of 0.2 give 2.4.
                if (mBackLerpWait <= 0)
                    backDistance = Mathf.Lerp(lastFrameDistance, dstDistance, backLerp);
                else
                    backDistance = Mathf.Lerp(lastFrameDistance, dstDistance, 0f);

                var tempDir = cameraAgent.Position- FocusPosition;
                Vector3 nor = tempDir.normalized;
                // Keeps the camera's new direction from the focus but uses the limited distance.
                cameraAgent.Position = FocusPosition + (nor * backDistance);
            }
            else if (!ischanged)
            {
                // Neither an outward move nor a wall push happened this frame, so the wait is
                // cleared.
                mBackLerpWait = 0;
            }
            else
            {
                // A wall push with no outward move restarts the wait.
                mBackLerpWait = backLerpWaitTime;
            }
            #endregion
            mLastFrameCameraPosition = cameraAgent.Position;
        }

        protected override void OnDrawGizmos()
        {
            if (mDebugSpherePosition != null)
                Gizmos.DrawWireSphere(mDebugSpherePosition.Value, mTargetObstacleSetting.sphereRadius);
        }

        private float GetFinalDistance(CameraAgent cameraAgent)
        {
            // A Sync_Distance supplied by another component wins unless useSoloDistance is set.
            if (CameraUtility.IsContainCustomAttribute(cameraAgent, "Sync_Distance") && !useSoloDistance)
                return CameraUtility.GetCustomAttributeFloatValue(cameraAgent, "Sync_Distance");
            else
                return raycastDistance;
        }

        /// <summary>
        /// Casts 16 lines from the ray origin to points on a circle of coneRadius, centred
        /// coneLength along the ray. Each line is rotated 22 degrees further around the ray: 22, 44
        /// and so on up to 352. Only the first hit counts.
        /// </summary>
        private void ConeCast(Ray ray, float coneRadius, out RaycastHit hit, float coneLength, LayerMask layerMask)
        {
            hit = new RaycastHit();
            Vector3 vertex = ray.origin;

            for (int i = 1; i <= 16; i++)
            {
                Quaternion q = Quaternion.AngleAxis(22 * i, ray.direction);
                Vector3 endPos = vertex + ray.direction * coneLength + q * Vector3.up * coneRadius;

                if (isDebug)
                {
                    Debug.DrawLine(vertex, endPos);
                }

                if (Physics.Linecast(vertex, endPos, out hit, layerMask, QueryTriggerInteraction.Ignore))
                {
                    if (isDebug)
                        Debug.DrawLine(vertex, endPos, Color.red);
                    // On a hit, the reported point becomes the cone vertex, which is the camera
                    // position, so the caller pulls in from there rather than from the wall.
                    hit.point = vertex;
                    break;
                }
            }
        }

        /// <summary>
        /// Walks from current toward the focus in stepLength steps, testing current itself at step
        /// 0. Returns the first point where a sphereRadius ball touches nothing on layerMask; if
        /// all maxCount points are blocked, it returns current unchanged.
        /// </summary>
        private Vector3 SphereFix(Vector3 current, Ray ray, float rayDistance, ObstacleSetting obstacleSetting, float stepLength, int maxCount)
        {
            Vector3 fixPos = current;
            Vector3 dir = -ray.direction;

            if (isDebug)
            {
                Debug.DrawRay(current, Vector3.forward * obstacleSetting.sphereRadius * 2, Color.blue, 1);
                Debug.DrawRay(current, -Vector3.forward * obstacleSetting.sphereRadius * 2, Color.blue, 1);
                Debug.DrawRay(current, Vector3.right * obstacleSetting.sphereRadius * 2, Color.blue, 1);
                Debug.DrawRay(current, -Vector3.right * obstacleSetting.sphereRadius * 2, Color.blue, 1);
                Debug.DrawRay(current, Vector3.up * obstacleSetting.sphereRadius * 2, Color.blue, 1);
                Debug.DrawRay(current, -Vector3.up * obstacleSetting.sphereRadius * 2, Color.blue, 1);
            }

            for (int i = 0; i < maxCount; i++)
            {
                float distance = i * stepLength;

                Vector3 pos = fixPos + dir * distance;

                float to1 = obstacleSetting.sphereRadius;

                if (isDebug)
                {
                    Debug.DrawRay(pos, Vector3.forward * to1, Color.red, 1);
                    Debug.DrawRay(pos, -Vector3.forward * to1, Color.red, 1);
                    Debug.DrawRay(pos, Vector3.right * to1, Color.red, 1);
                    Debug.DrawRay(pos, -Vector3.right * to1, Color.red, 1);
                    Debug.DrawRay(pos, Vector3.up * to1, Color.red, 1);
                    Debug.DrawRay(pos, -Vector3.up * to1, Color.red, 1);
                }

                bool isInRoom = Physics.CheckSphere(pos, to1, layerMask, QueryTriggerInteraction.Ignore);
                if (!isInRoom)
                    return pos;
            }
            return current;
        }

        /// <summary>
        /// 缩放距离在合理的范围内时阻挡物太小可忽略
        /// </summary>
        private bool IgnoreBarrierDetection(Ray ray, float distance, Vector3 contractPoint)
        {
            // With the setting off, this returns false, so any hit moves the camera.
            if (!littleObstacleSetting.enable)
                return false;

            Vector3 downAxis = Physics.gravity.normalized;

            // Probe: shifts the point at distance along the ray sideways, perpendicular to both
            // the ray and up, by radius on each side. It passes only when both side lines from the
            // ray origin are clear and both end spheres are free.
            Func<float, bool> func = (float radius) =>
            {
                Vector3 axis = Vector3.Cross(ray.direction, -downAxis);

                Vector3 a = ray.GetPoint(distance) + axis * radius;
                Vector3 b = ray.GetPoint(distance) + -axis * radius;

                bool detectionLine_a = !Physics.Linecast(ray.origin, a, layerMask, QueryTriggerInteraction.Ignore);
                bool detectionSphere_a = !Physics.CheckSphere(a, mTargetObstacleSetting.sphereRadius, layerMask, QueryTriggerInteraction.Ignore);

                bool detectionLine_b = !Physics.Linecast(ray.origin, b, layerMask, QueryTriggerInteraction.Ignore);
                bool detectionSphere_b = !Physics.CheckSphere(b, mTargetObstacleSetting.sphereRadius, layerMask, QueryTriggerInteraction.Ignore);
                if (detectionLine_a & detectionSphere_a & detectionLine_b & detectionSphere_b)
                {
                    if (isDebug)
                    {
                        Debug.DrawLine(ray.origin, a, Color.cyan, 0.5f);
                        Debug.DrawLine(ray.origin, b, Color.green, 0.5f);
                    }
                    return true;
                }
                else
                {
                    if (isDebug)
                    {
                        Debug.DrawLine(ray.origin, a, Color.black, 0.5f);
                        Debug.DrawLine(ray.origin, b, Color.black, 0.5f);
                    }
                    return false;
                }
            };

            float currentRadius = littleObstacleSetting.detectOriginRadius;

            // keyTime is how far along the checked distance the hit lies; for example, a hit 3
            // from the focus over a distance of 6 gives 0.5. The curve maps that value to a blend
            // between the minimum and maximum end radius.
            float keyTime = Vector3.Distance(contractPoint, FocusPosition) / distance;

            float lerpFactor = littleObstacleSetting.detectEndRadius_Curve.Evaluate(keyTime);

            float finalMaxRadius = Mathf.Lerp(littleObstacleSetting.detectEndRadius_Min, littleObstacleSetting.detectEndRadius_Max, lerpFactor);


            int countTest = 0;

            littleObstacleSetting.debug_detectEndRadius = finalMaxRadius;

            // The radius grows by 0.1 before each probe, so the first probe uses
            // detectOriginRadius plus 0.1. With the defaults of 0.2 and 2.5, about two dozen
            // probes run before giving up.
            while (currentRadius <= finalMaxRadius)
            {
                currentRadius += 0.1f;
                if (func(currentRadius) == true)
                {
                    if (isDebug)
                        Debug.LogError("countTest: " + countTest);
                    return true;
                }
                countTest++;
            }
            if (isDebug)
                Debug.LogError("[Out]countTest: " + countTest);

            return false;
        }

        #region Settings

        /// <summary>
        /// Settings for one screen shape: innerOffset adds to the near-plane margin, sphereRadius
        /// is the free space SphereFix needs, and coneRadius and coneLength shape the fallback
        /// cone.
        /// </summary>
        [System.Serializable]
        public class ObstacleSetting
        {
            public float innerOffset;
            public float sphereRadius = 0.3f;
            public float coneRadius = 4f;
            public float coneLength = 1.5f;
        }

        /// <summary>
        /// Controls the thin-obstacle test; debug_detectEndRadius only records the last end radius
        /// computed.
        /// </summary>
        [System.Serializable]
        public class LittleObstacleSetting
        {
            public bool enable;
            public float detectOriginRadius = 0.2f;
            public float detectEndRadius_Min = 2.5f;
            public float detectEndRadius_Max = 2.5f;
            public AnimationCurve detectEndRadius_Curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
            public float debug_detectEndRadius = 2.5f;
        }

        [System.Serializable]
        public class ObstacleSettings
        {
            public ObstacleSetting _16_9;
            public ObstacleSetting _16_10;
            public ObstacleSetting _4_3;
        }

        /// <summary>
        /// Rising is off by default; cameraRiseLimit caps the total rise offset.
        /// </summary>
        [System.Serializable]
        public class RiseSetting
        {
            public bool cameraRise = false;
            public float cameraRiseVelocity = 1.5f;
            public float cameraRiseCheckSphereRadius = 1.5f;
            public float cameraRiseLimit = 10;
        }

        #endregion
    }
}
