/*
 * Moves a GameObject's local position from zero toward an end point over a fixed time, optionally
 * adding a vertical offset from an AnimationCurve. The static create methods reuse or add the
 * component on the target, then call an init method that sets the path and starts the run. Which
 * init runs decides the curve: none, a rise, a rise and fall, or three bounces of shrinking
 * height. Update places the object at speed × elapsed time plus the curve value and raises RunTime
 * each frame. Once elapsed time passes moveTime, Update snaps the object to the last point, raises
 * RunTime and OverMove, and destroys the component.
 */
using System;
using UnityEngine;

public class Move2D : MonoBehaviour
{
    public delegate void OverMoveEventHandler(GameObject gObj);
    /// <summary>
    /// Raised once, on the frame the move ends, just before the component destroys itself.
    /// </summary>
    public event OverMoveEventHandler OverMove;

    public delegate void RunTimeEventHandler(GameObject gObj, RunTimeEventArgs bte);
    /// <summary>
    /// Raised on every frame of the move, including the final one.
    /// </summary>
    public event RunTimeEventHandler RunTime;


    /// <summary>
    /// Carries elapsed and total time; on the final call runTime has passed totalTime.
    /// </summary>
    public class RunTimeEventArgs : EventArgs
    {
        public readonly float runTime;
        public readonly float totalTime;

        public RunTimeEventArgs(float rt, float tt)
        {
            runTime = rt;
            totalTime = tt;
        }
    }

    private float moveTime;
    private Vector3 speed;
    private float timeDelta;

    /// <summary>
    /// Null for a straight-line move, in which case Update adds no vertical offset.
    /// </summary>
    private AnimationCurve anmc;
    public bool IsMoveRuning { get { return isMoveRuning; } }
    private bool isMoveRuning = false;

    /// <summary>
    /// Stored as a Vector2, so the end point's z is dropped and MoveEndPosition reports z as 0.
    /// </summary>
    private Vector2 moveEndPosition;
    public Vector3 MoveEndPosition { get { return moveEndPosition; } }

    private static Move2D createMove(GameObject runObj)
    {
        // An existing Move2D is reused, so a second create call on the same object restarts that
        // component with the new path.
        Move2D move2D = runObj.GetComponent<Move2D>();
        if (move2D == null)
        {
            move2D = runObj.AddComponent<Move2D>();
        }
        else
        {
        }
        return move2D;
    }


    /// <summary>
    /// 创建沿直线行走的移动控制组件
    /// </summary>
    /// <param name="runObj">要让哪个物体运动</param>
    /// <param name="endPostion">结束点(相对position)</param>
    /// <param name="moveTime">运动时间</param>
    public static Move2D createMove_Line(
        GameObject runObj,
        Vector3 endPostion,
        float moveTime
        )
    {
        Move2D move2D = createMove(runObj);
        move2D.initMove_Line(endPostion, moveTime);
        return move2D;
    }

    private void initMove_Line(
        Vector3 endPostion,
        float moveTime
        )
    {
        this.anmc = null;
        this.moveEndPosition = endPostion;
        // Speed is the per-second step that reaches the end point at moveTime: an end point of
        // (4,0,0) over 2 seconds gives (2,0,0).
        this.speed = endPostion / moveTime;
        this.timeDelta = 0;
        this.moveTime = moveTime;

        this.isMoveRuning = true;
    }

    /// <summary>
    /// 创建沿带向上弹起的曲线行走的移动控制组件
    /// </summary>
    /// <param name="runObj">要让哪个物体运动</param>
    /// <param name="endPostion">结束点(相对position)</param>
    /// <param name="moveTime">运动时间</param>
    /// <param name="maxHeight">最大高度(相对position)</param>
    public static Move2D createMove_CurveUp(
        GameObject runObj,
        Vector3 endPostion,
        float moveTime,
        float maxHeight,
        float curveCoefficient = -999999f
        )
    {
        Move2D move2D = createMove(runObj);
        // -999999 marks an omitted coefficient, which then defaults to half the height: a
        // maxHeight of 4 gives 2.
        if (curveCoefficient == -999999f)
        {
            curveCoefficient = maxHeight * 0.5f;
        }
        move2D.initMove_CurveUp(endPostion, moveTime, maxHeight, curveCoefficient);
        return move2D;
    }

    private void initMove_CurveUp(
        Vector3 endPostion,
        float moveTime,
        float maxHeight,
        float curveCoefficient
        )
    {
        // The curve starts at 0 with a slope of curveCoefficient and reaches maxHeight at
        // moveTime, so the object finishes maxHeight above the straight line's end.
        Keyframe[] keyFrames = new Keyframe[2];
        keyFrames[0] = new Keyframe(0, 0);
        keyFrames[0].outTangent = curveCoefficient;
        keyFrames[1] = new Keyframe(moveTime, maxHeight);

        anmc = new AnimationCurve(keyFrames);

        this.moveEndPosition = endPostion;
        this.speed = endPostion / moveTime;
        this.timeDelta = 0;
        this.moveTime = moveTime;

        this.isMoveRuning = true;
    }

    /// <summary>
    /// 创建沿带弯曲曲线行走的移动控制组件
    /// </summary>
    /// <param name="runObj">要让哪个物体运动</param>
    /// <param name="endPostion">结束点(相对position)</param>
    /// <param name="moveTime">运动时间</param>
    /// <param name="maxHeight">最大高度(相对position)</param>
    public static Move2D createMove_CurveUpDown(
        GameObject runObj,
        Vector3 endPostion,
        float moveTime,
        float maxHeight,
        float curveCoefficient = -999999f
        )
    {
        Move2D move2D = createMove(runObj);
        if (curveCoefficient == -999999f)
        {
                        // The default slope grows more slowly above a height of 3: a maxHeight of
                        // 5 gives (5 − 3) × 0.5 + 2.5 = 3.5, a maxHeight of 2 gives 1, and both
                        // formulas give 2.5 at exactly 3.
                        if (maxHeight >= 3)
                        {
                            curveCoefficient = (maxHeight - 3) * 0.5f + 2.5f;
                        }
                        else
                        {
                            curveCoefficient = maxHeight * 0.5f;
                        }
        }
        move2D.initMove_CurveUpDown(endPostion, moveTime, maxHeight, curveCoefficient);
        return move2D;
    }

    private void initMove_CurveUpDown(
        Vector3 endPostion,
        float moveTime,
        float maxHeight,
        float curveCoefficient
        )
    {
        // Rises to maxHeight at half the time and falls back to 0 at the end, with mirrored
        // slopes, so the object lands on the straight-line end point.
        Keyframe[] keyFrames = new Keyframe[3];
        keyFrames[0] = new Keyframe(0, 0);
        keyFrames[0].outTangent = curveCoefficient;
        keyFrames[1] = new Keyframe(moveTime / 2, maxHeight);
        keyFrames[1].inTangent = 0;
        keyFrames[1].outTangent = 0;
        keyFrames[2] = new Keyframe(moveTime, 0);
        keyFrames[2].inTangent = -curveCoefficient;

        anmc = new AnimationCurve(keyFrames);

        this.moveEndPosition = endPostion;
        this.speed = endPostion / moveTime;
        this.timeDelta = 0;
        this.moveTime = moveTime;

        this.isMoveRuning = true;
    }


    /// <summary>
    /// 创建沿带弯曲曲线行走3次的移动控制组件
    /// </summary>
    /// <param name="runObj">要让哪个物体运动</param>
    /// <param name="endPostion">结束点(相对position)</param>
    /// <param name="moveTime">运动时间</param>
    /// <param name="maxHeight">最大高度(相对position)</param>
    public static Move2D createMove_Bounce3(
        GameObject runObj,
        Vector3 endPostion,
        float moveTime,
        float maxHeight,
        float curveCoefficient = -999999f
        )
    {
        Move2D move2D = createMove(runObj);
        if (curveCoefficient == -999999f)
        {
            // Without a given coefficient, the starting slope equals maxHeight.
            curveCoefficient = maxHeight;
        }
        move2D.initMove_Bounce3(endPostion, moveTime, maxHeight, curveCoefficient);
        return move2D;
    }

    private void initMove_Bounce3(
        Vector3 endPostion,
        float moveTime,
        float maxHeight,
        float curveCoefficient
        )
    {
        // Three arcs whose peaks are maxHeight at 35% of the time, maxHeight/3 at 80% and
        // maxHeight/6 at 95%, touching 0 at 70%, 90% and the end; a maxHeight of 6 gives peaks of
        // 6, 2 and 1.
        Keyframe[] keyFrames = new Keyframe[7];
        keyFrames[0] = new Keyframe(0, 0);
        keyFrames[0].outTangent = curveCoefficient;
        keyFrames[1] = new Keyframe(moveTime * 0.35f, maxHeight);
        keyFrames[1].inTangent = 0;
        keyFrames[1].outTangent = 0;
        keyFrames[2] = new Keyframe(moveTime * 0.7f, 0);
        keyFrames[2].inTangent = -curveCoefficient;
        keyFrames[2].outTangent = curveCoefficient;
        keyFrames[3] = new Keyframe(moveTime * 0.8f, maxHeight / 3);
        keyFrames[3].inTangent = 0;
        keyFrames[4].outTangent = 0;
        keyFrames[4] = new Keyframe(moveTime * 0.9f, 0);
        keyFrames[4].inTangent = -curveCoefficient;
        keyFrames[4].outTangent = curveCoefficient;
        keyFrames[5] = new Keyframe(moveTime * 0.95f, maxHeight / 6);
        keyFrames[5].inTangent = 0;
        keyFrames[5].outTangent = 0;
        keyFrames[6] = new Keyframe(moveTime, 0);
        keyFrames[6].inTangent = -curveCoefficient;

        anmc = new AnimationCurve(keyFrames);

        this.moveEndPosition = endPostion;
        this.speed = endPostion / moveTime;
        this.timeDelta = 0;
        this.moveTime = moveTime;

        this.isMoveRuning = true;
    }

    void Update()
    {
        // The position is set before timeDelta advances, so the first frame places the object at
        // the start of the path.
        if (timeDelta <= moveTime)
        {
            Vector3 worldCoord = speed * timeDelta;
            if (anmc != null)
            {
                worldCoord.y += anmc.Evaluate(timeDelta);
            }

            transform.localPosition = worldCoord;

            if (RunTime != null)
                RunTime(gameObject, new RunTimeEventArgs(timeDelta, moveTime));
            timeDelta += Time.deltaTime;
        }
        else
        {
            //动画结束
            transform.localPosition = speed * moveTime + (anmc != null ? Vector3.up * anmc.Evaluate(moveTime) : Vector3.zero);
            if (RunTime != null)
                RunTime(gameObject, new RunTimeEventArgs(timeDelta, moveTime));

            if (OverMove != null)
                OverMove(gameObject);

            // Stopping comes after both events, so their handlers still run on the finishing
            // frame.
            StopMove2D();
        }
    }

    /// <summary>
    /// 停止移动
    /// </summary>
    public void StopMove2D()
    {
        // Unity's Destroy takes effect after the current frame's updates, so the flag set on the
        // next line is still readable by other code in this frame.
        UnityEngine.Object.Destroy(this);
        isMoveRuning = false;
    }
}
