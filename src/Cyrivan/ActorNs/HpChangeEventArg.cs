using UnityEngine;

namespace Cyrivan.ActorNs
{
    /// <summary>
    /// Raised on each hp change an actor takes: the change asked for (hpChangeOrigin) and the one
    /// applied after clamping (hpChange), whether it was critical, and where and from which
    /// direction the hit came.
    /// </summary>
    public class HpChangeEventArg
    {
        public Actor actor;
        public float hpChangeOrigin;
        public float hpChange;
        public bool critical;
        public Vector3 pos;
        public Vector3 dir;
    }
}
