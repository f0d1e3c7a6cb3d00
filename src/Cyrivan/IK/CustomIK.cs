/*
 * Base component for scripted IK on an object that must also carry a FinalIK FullBodyBipedIK; it
 * declares only the shared playback state, a state enum plus timers, percentages and flags, which
 * subclasses drive.
 */
using UnityEngine;

namespace Cyrivan.IK
{
    [RequireComponent(typeof(RootMotion.FinalIK.FullBodyBipedIK))]
    public class CustomIK : MonoBehaviour
    {
        #region IKState
        public enum CustomIKState
        {
            Playing = 0,
            Pause ,
            Stop,
            End,
        }
        #endregion

        #region IK State
        protected float pausePercent;
        public float StatePercent;
        //IK state
        public CustomIKState IKState = CustomIKState.End;

        protected float TimerTotal;
        protected float PauseCurrentTime;
        protected float pauseTime;
        protected bool isOncePlay;

        public bool isInit;
        #endregion
    }
}
