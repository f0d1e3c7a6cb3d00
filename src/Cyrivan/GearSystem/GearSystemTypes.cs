/*
 * Gear enums for which targets an area affects and for an executor's lifecycle. JumpLinker is a
 * serializable jump link holding start and end transforms and a Bezier path.
 */
using UnityEngine;
using WhiteCat.Paths;

namespace Cyrivan.GearSystem
{
    public enum AreaReceiver
    {
        All = 1,
        Monster = 2,
        Player = 3,
    }

    public enum ExecutorState
    {
        Disable,
        Ready,
        Running,
        Finish,
    }

    [System.Serializable]
    public struct JumpLinker
    {
        public bool isFirstPoint;
        public Transform start;
        public Transform end;
        public BezierPath bezierPath;
    }
}
