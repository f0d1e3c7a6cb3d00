/*
 * Places a lock-on camera on the line from the averaged enemy position through the player, beyond
 * the player, looking back at that average. Each active frame OnCameraActiveUpdate smooths the
 * enemy average from GetAveragePosition and clamps its height around the focus target. It can
 * shift the focus point between two tracking cylinders, then derives a horizontal heading limited
 * to maxAngleDelta degrees per frame. It then picks a distance, which DistanceFix widens by the
 * spread of enemies plus player. The nullable fields mLastDir, mLastAveragePosition and
 * mCurrentDistance carry state between frames, and the enemy mediator comes from OnActiveEnter's
 * arguments.
 */
using Fenbemex;
using System;
using System.Linq;
using UnityEngine;

namespace Cyrivan.CameraSystemNs
{
    public class BattleLockedCameraController : BaseCameraController
    {
        #region Serialize Fields
        // 距离在没有距离点设置时的距离
        public float distance = 3.0f;

        // 缩放距离比例系数，距离越长，这个系数越大
        // 这个参数是为了防止远距离看到怪时摄像机离人物太远导致碰撞盒子挡住
        public float distanceFixedScale = 0.2f; 

        // 方向线性插值
        [Range(0.0f, 1.0f)]
        public float directionLerp = 0.9f;

        /// <summary>
        /// Fraction of the gap to the new enemy average closed each frame: 1 snaps to it, 0.9
        /// closes 90% per frame.
        /// </summary>
        [Range(0.0f, 1.0f)]
        // 平均点的线性插值参数
        public float averagePositionLerp = 0.9f;

        // 可以往上往下的范围，影响焦点的Y轴移动范围
        public float heightClamp = 1.0f;

        //　一帧最大的角度变化量
        public float maxAngleDelta = 5.0f;

        // 包围盒设置
        public BoundsSettings boundsSettings;

        // 距离设置
        public DistanceSettings distanceSettings;

        // DEBUG 的当前距离， 专门用来观察数据的
        public float debugCurrentDistance;

        // 设置圆形平面到重力法平面平行视角的顺时针偏移
        public float angleOffset;
        #endregion

        #region Public Properties
        public override string Name
        {
            get
            {
                return "BattleLockedCamera";
            }
        }

        /// <summary>
        /// Assigned by OnCameraActiveUpdate; reading it before the first active update throws
        /// InvalidOperationException because the nullable is still empty.
        /// </summary>
        public float CurrentDistance
        {
            get
            {
                return mCurrentDistance.Value;
            }
        }

        #endregion

        #region Private Fields
        // 中间点的偏移
        public Vector3 averagePointOffset;

        /// <summary>
        /// Null until the first active frame, when it is seeded with the unsmoothed value;
        /// OnActiveEnter does not clear it, so it carries over between activations.
        /// </summary>
        private float? mCurrentDistance = null;
        /// <summary>
        /// Horizontal heading from the enemy average toward the focus point; null marks the next
        /// frame as a fresh start, which also reseeds mLastAveragePosition.
        /// </summary>
        private Vector3? mLastDir = null;
        /// <summary>
        /// Smoothed, height-clamped enemy average that the camera looks at; also drawn as the cyan
        /// gizmo.
        /// </summary>
        private Vector3? mLastAveragePosition = null;
        private Vector3 mGizmosDebugFocusPoint;
        /// <summary>
        /// Buffer of enemies plus the focus target for DistanceFix, reallocated only when the enemy
        /// count changes.
        /// </summary>
        private Transform[] mCacheDistancePointArray;

        /// <summary>
        /// Supplies EnemiesList to GetAveragePosition and DistanceFix every frame; it is assigned
        /// only when a BattleLockedCameraArg arrives in OnActiveEnter.
        /// </summary>
        private AroundEnemyMediator mAroundEnemyMediator;
        #endregion

        #region Unity Methods
        /// <summary>
        /// Draws the bound cylinders, the two heightClamp limits above and below the focus target,
        /// the smoothed average (cyan) and the chosen focus point (white), then restores
        /// Gizmos.color.
        /// </summary>
        protected override void OnDrawGizmos()
        {
            if (mFocusTargetTransform == null)
            {
                return;
            }

            var originCacheColor = Gizmos.color;
            if (boundsSettings.enable)
            {
                GizmosHelper.DrawCylinder(boundsSettings.innerCylinder.center, boundsSettings.innerCylinder.radius, boundsSettings.innerCylinder.height);
                GizmosHelper.DrawCylinder(boundsSettings.outestCylinder.center, boundsSettings.outestCylinder.radius, boundsSettings.outestCylinder.height);
            }

            // BattleMode 的调节边界的点 -----start
            Gizmos.color = Color.black;
            Vector3 focusTargetPosition = mFocusTargetTransform.position;
            Gizmos.DrawWireSphere(new Vector3(focusTargetPosition.x, focusTargetPosition.y - heightClamp, focusTargetPosition.z), 0.2f);
            Gizmos.DrawWireSphere(new Vector3(focusTargetPosition.x, focusTargetPosition.y + heightClamp, focusTargetPosition.z), 0.2f);
            // BattleMode 的调节边界的点 -----end

            // 显示Debug点 ------------start
            Gizmos.color = Color.cyan;
            if (mLastAveragePosition != null)
            {
                Gizmos.DrawWireSphere(mLastAveragePosition.Value, 0.2f);
            }

            Gizmos.color = Color.white;
            Gizmos.DrawWireSphere(mGizmosDebugFocusPoint, 0.2f);
            // 显示Debug点 ------------end

            Gizmos.color = originCacheColor;
        }

        /// <summary>
        /// Clears mLastDir so the next update seeds both heading and average afresh instead of
        /// turning from a stale heading.
        /// </summary>
        protected override void OnActiveEnter(object[] args)
        {
            base.OnActiveEnter(args);

            // Reveive BattleLockedCameraArg
            BattleLockedCameraArg arg = CameraUtility.FilterArgument<BattleLockedCameraArg>(args);
            // Without the argument, the mediator from an earlier activation stays in use.
            if (arg != null)
            {
                mAroundEnemyMediator = arg.AroundEnemyMediator;
            }

            if (boundsSettings.enable)
            {
                // Both cylinders start concentric on the player, so early frames give the same
                // focus point whatever normalize is.
                boundsSettings.innerCylinder.center = mFocusTargetTransform.position;
                boundsSettings.outestCylinder.center = mFocusTargetTransform.position;
            }

            mLastDir = null;
        }

        protected override void OnCameraActiveUpdate(CameraAgent cameraAgent)
        {
            float normalize = 0;

            // 得出最终摄像机看的那个点 
            Vector3 focusTargetPoint = mFocusTargetTransform.position;

            // Recorded before the bounds step may replace it, so the gizmo shows the raw target
            // when bounds are off.
            mGizmosDebugFocusPoint = focusTargetPoint;

            // 一定会面向这个点
            Vector3 averagePosition = GetAveragePosition() + averagePointOffset;

            // 初始化一下上一帧的平均值
            if (mLastDir == null)
            {
                // mLastDir doubles as the first-frame flag; seeding here makes the lerp below
                // return averagePosition unchanged.
                mLastAveragePosition = averagePosition;
            }

            // 当前帧的平均值计算
            mLastAveragePosition = Vector3.Lerp(mLastAveragePosition.Value, averagePosition, averagePositionLerp);

            // Keeps the look point within heightClamp of the player's world y; for example, player
            // at y=0, heightClamp 1 and an average at y=4 gives y=1.
            var mlp = mLastAveragePosition.Value;
            mlp.y = Mathf.Clamp(mlp.y, mFocusTargetTransform.position.y - heightClamp, mFocusTargetTransform.position.y + heightClamp);
            mLastAveragePosition = mlp;

            // The farther the enemies, the more the focus point slides from the inner cylinder
            // centre toward the outer one.
            if (boundsSettings.enable)
            {
                // 因为gravity 的方向可能与　Y轴　（0，1，0）不一样，
                // 应为在Battle 时，这个平面与重力方向正交

                // 外部圆柱的更新操作
                CylinderUpdate(boundsSettings.outestCylinder, mFocusTargetTransform.position);
                // 里面圆柱的更新操作
                CylinderUpdate(boundsSettings.innerCylinder, mFocusTargetTransform.position);

                // For example, minDistance 2, maxDistance 6 and a distance of 4 give normalize
                // 0.5, putting the focus point halfway between the two centres.
                float distance = Vector3.Distance(mLastAveragePosition.Value, mFocusTargetTransform.position);
                distance = Mathf.Max(distance, boundsSettings.minDistance);

                // 实现渐变算法
                // normalize 是关键
                normalize = (distance - boundsSettings.minDistance) /
                            (boundsSettings.maxDistance - boundsSettings.minDistance);
                normalize = Mathf.Clamp01(normalize);
                focusTargetPoint = Vector3.Lerp(boundsSettings.innerCylinder.center, boundsSettings.outestCylinder.center, normalize);

                mGizmosDebugFocusPoint = focusTargetPoint;
            }

            // Points from the enemy average toward the focus point, so the camera ends up beyond
            // the player.
            Vector3 newDir = focusTargetPoint - mLastAveragePosition.Value;
            Vector3 upDir = -Physics.gravity.normalized;
            // Flattened onto the plane perpendicular to gravity, so the heading stays horizontal
            // even if gravity is not along -Y.
            newDir = Vector3.ProjectOnPlane(newDir, upDir).normalized;

            // Axis perpendicular to both heading and up; rotating about it by angleOffset tilts
            // the heading out of the horizontal plane.
            Vector3 cross = Vector3.Cross(newDir, upDir);
            newDir = Quaternion.AngleAxis(angleOffset, cross) * newDir;

            // 初始化一下上一帧的方向
            if (mLastDir == null)
            {
                mLastDir = newDir;
            }

            // Rotation from the last heading to the desired one; ToAngleAxis reports its size in
            // degrees between 0 and 360.
            Quaternion err = Quaternion.FromToRotation(mLastDir.Value, newDir);

            float angle = 0;
            Vector3 axis = Vector3.zero;
            err.ToAngleAxis(out angle, out axis);

            // Maps angles past 180 to their negative equivalent before clamping; for example, 350
            // becomes -10.
            if (angle > 180)
            {
                angle = angle - 360;
            }
            if (angle < -180)
            {
                angle = angle + 360;
            }

            // Rate limit: a 30 degree swing with maxAngleDelta 5 turns only 5 degrees this frame
            // and leaves the rest for later frames.
            angle = Mathf.Clamp(angle, -maxAngleDelta, maxAngleDelta);

            // The clamped turn is applied to the previous heading, not to the desired one.
            newDir = Quaternion.AngleAxis(angle, axis) * mLastDir.Value;
            // 归一化
            newDir = newDir.normalized;

            // 当前帧的方向计算
            mLastDir = Vector3.Lerp(mLastDir.Value, newDir, directionLerp);
            mLastDir = mLastDir.Value.normalized; // 这里应该可以不用归一吧！？ 安全性吧

            // -------------------------开始进行距离设置-----start
            if (distanceSettings.enable)
            {
                // Distance from the smoothed average to the focus point, clamped into the
                // settings' range.
                float distance = Vector3.Distance(mLastAveragePosition.Value, focusTargetPoint);
                distance = Mathf.Clamp(distance, distanceSettings.minDistance, distanceSettings.maxDistance);
                distanceSettings.debug_CurrentDistance = distance;

                // 实现渐变算法
                // normalize 是关键
                normalize = distance / distanceSettings.maxDistance;
                // After the clamp, distance / maxDistance lies between minDistance/maxDistance and
                // 1; the curve remaps it, and the result is clamped to 0..1.
                float value = distanceSettings.mappingCurve.Evaluate(normalize);
                value = Mathf.Clamp01(value);

                // Maps the curve value onto minDistance..this.distance; for example, min 2,
                // distance 5 and value 0.5 give 3.5.
                distance = Mathf.Lerp(distanceSettings.minDistance, this.distance, value);

                // distanceChangeScale weighs the default distance against the mapped one; 0.5
                // between 5 and 3.5 gives 4.25.
                float lerpDistance = Mathf.Lerp(this.distance, distance, distanceSettings.distanceChangeScale);

                // 初始化一下上一帧的距离
                if (mCurrentDistance == null)
                {
                    mCurrentDistance = lerpDistance;
                }

                // Eases toward lerpDistance by distanceChangeLerp, whose default of 1 makes the
                // change immediate.
                mCurrentDistance = Mathf.Lerp(mCurrentDistance.Value, lerpDistance, distanceSettings.distanceChangeLerp);
            }
            else
            {
                // Here distance is the serialized field, because the locals of the same name are
                // scoped to their if-blocks.
                mCurrentDistance = distance;
            }

            // Runs after either branch and adds to mCurrentDistance, so the logged and applied
            // distances include the combatants' spread.
            DistanceFix();
            // -------------------------开始进行距离设置-----end

            debugCurrentDistance = mCurrentDistance.Value;
            // The camera sits mCurrentDistance along the heading from the look point and faces
            // back at it.
            cameraAgent.Position = mLastAveragePosition.Value + mLastDir.Value * mCurrentDistance.Value;
            cameraAgent.LookAt(mLastAveragePosition.Value);
        }

        #endregion

        #region Protected Methods
        // 得到敌人的平均位置
        protected Vector3 GetAveragePosition()
        {
            // Sums only non-null enemies; destroyed Transforms compare equal to null through
            // Unity's overloaded operator and are skipped.
            Vector3 result = Vector3.zero;
            int count = 0;
            for (int i = 0; i < mAroundEnemyMediator.EnemiesList.Count; i++)
            {
                Transform enemy = mAroundEnemyMediator.EnemiesList[i];
                if (enemy == null)
                {
                    continue;
                }

                result += enemy.position;
                count++;
            }

            // The divisor counts the enemies added above, not the null entries skipped.
            result /= count;

            return result;
        }

        protected override object GetHandler()
        {
            return this;
        }
        #endregion

        #region Private Methods
        // 距离修正
        private void DistanceFix()
        {
            // 对敌我进行遍历一遍, 以获取最大的距离
            if (mCacheDistancePointArray == null ||
                mAroundEnemyMediator.EnemiesList.Count + 1 != mCacheDistancePointArray.Length)
            {
                // One slot per enemy plus a last slot for the focus target.
                mCacheDistancePointArray = new Transform[mAroundEnemyMediator.EnemiesList.Count + 1];
            }

            // 边界则不进行修正操作
            for (int i = 0; i < mAroundEnemyMediator.EnemiesList.Count; i++)
            {
                // If any enemy entry is null, the correction is skipped for this frame and
                // mCurrentDistance stays as computed above.
                if (mAroundEnemyMediator.EnemiesList[i] == null)
                {
                    return;
                }
            }

            for (int i = 0; i < mAroundEnemyMediator.EnemiesList.Count; i++)
            {
                mCacheDistancePointArray[i] = mAroundEnemyMediator.EnemiesList[i];
            }

            mCacheDistancePointArray[mCacheDistancePointArray.Length - 1] = mFocusTargetTransform;

            // Diagonal of the box around all combatants; for example, a diagonal of 10 with
            // distanceFixedScale 0.2 pushes the camera 2 units farther.
            float maxDistance = GetMaxDistance(mCacheDistancePointArray);
            mCurrentDistance += (maxDistance * distanceFixedScale);
        }

        /// <summary>
        /// Drags the cylinder so the position stays inside it, first vertically by the overshoot
        /// past top or bottom, then horizontally onto the rim; Cylinder is a class, so the settings
        /// object is changed in place and the centre persists between frames.
        /// </summary>
        private void CylinderUpdate(Cylinder cylinder, Vector3 inCagePosition)
        {
            float topY = cylinder.center.y + cylinder.height * 0.5f;
            float bottomY = cylinder.center.y - cylinder.height * 0.5f;

            if (inCagePosition.y > topY)
            {
                float exceed = inCagePosition.y - topY;
                // For example, centre y 0 and height 2 put the top at 1, so a position at y 3
                // raises the centre to 2.
                cylinder.center.y += exceed;
            }

            if (inCagePosition.y < bottomY)
            {
                float exceed = bottomY - inCagePosition.y;
                cylinder.center.y -= exceed;
            }

            // Compared at the centre's height, so only the x/z offset counts against the radius.
            inCagePosition.y = cylinder.center.y;

            if (Vector3.Distance(cylinder.center, inCagePosition) > cylinder.radius)
            {
                var e = (inCagePosition - cylinder.center).normalized;
                // Pulls the centre toward the position until it is exactly radius away; for
                // example, radius 1 with the position 3 units out moves the centre 2 units.
                cylinder.center = inCagePosition - e * cylinder.radius;
            }
        }

        #region  Useful Tool Methods
        // 遍历坐标点，输出一个包围盒，并得到包围盒体对角线长度
        protected float GetMaxDistance(Transform[] points)
        {
            // Every slot must hold a Transform; DistanceFix returns before calling this if any
            // enemy is null.
            var minX = points.Min(m => m.position.x);
            var minY = points.Min(m => m.position.y);
            var minZ = points.Min(m => m.position.z);

            var maxX = points.Max(m => m.position.x);
            var maxY = points.Max(m => m.position.y);
            var maxZ = points.Max(m => m.position.z);

            Vector3 min = new Vector3(minX, minY, minZ);
            Vector3 max = new Vector3(maxX, maxY, maxZ);

            var bounds = new Bounds()
            {
                min = min,
                max = max
            };

            // For example, points spanning 6 by 0 by 8 give a diagonal of 10.
            return Vector3.Distance(bounds.min, bounds.max);
        }
        #endregion
        #endregion

        #region BoundSettings Classs
        /// <summary>
        /// Being a reference type, edits made through CylinderUpdate persist in the owning
        /// BoundsSettings; OnActiveEnter overwrites center when bounds are enabled.
        /// </summary>
        [Serializable]
        public class Cylinder
        {
            public Vector3 center;
            public float radius = 1.0f;
            /// <summary>
            /// Full height, split evenly above and below center.
            /// </summary>
            public float height = 2.0f;
        }
        #endregion

        #region  BoundSettings Class
        [Serializable]
        public class BoundsSettings
        {
            public bool enable;

            public Cylinder innerCylinder;
            public Cylinder outestCylinder;

            // 远近边距离 
            public float maxDistance;
            /// <summary>
            /// Must stay below maxDistance for the bounds normalize step to span 0..1.
            /// </summary>
            public float minDistance;
        }
        #endregion

        #region DistanceSettings Class
        [Serializable]
        // 距离控制设置
        public class DistanceSettings
        {
            public bool enable;
            /// <summary>
            /// Written each active frame with the clamped distance, only for inspection.
            /// </summary>
            public float debug_CurrentDistance;
            public float maxDistance = 3.0f;
            /// <summary>
            /// With these equal defaults every distance clamps to 3, so normalize stays at 1 until
            /// the range is widened.
            /// </summary>
            public float minDistance = 3.0f;

            /// <summary>
            /// Identity curve, so the normalized distance passes through unchanged.
            /// </summary>
            public AnimationCurve mappingCurve = new AnimationCurve(new Keyframe(0.0f, 0.0f), new Keyframe(1.0f, 1.0f));

            // 用渐变来达到距离固定，避免大幅度队形变化时摄像机有明显位移
            [Range(0.0f, 1.0f)]
            public float distanceChangeScale = 0.5f;

            // 最终执行的线性渐变，用来移动到下一段距离
            [Range(0.0f, 1.0f)]
            public float distanceChangeLerp = 1.0f;
        }
        #endregion
    }
}
