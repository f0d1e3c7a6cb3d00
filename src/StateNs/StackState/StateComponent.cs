using Cyrivan;
using Cyrivan.UISystemNs;
using UnityEngine;
using UnityEngine.Events;

namespace StateNs.StackState
{
    /// <summary>
    /// One screen of UIStateMgr's stack. The manager calls OnPush when the state enters the stack,
    /// OnEnter when it comes on top, OnExit when it leaves the top and OnPop when it leaves the
    /// stack; each raises the event of that name, which the scene wires to the state's own methods
    /// (or a state adds listeners to in Start). The flags tell the manager what the screen needs:
    /// time stopped, the game paused, the player invincible, and which common HUD parts show.
    /// </summary>
    public abstract class StateComponent : MonoBehaviour, ICommonUI
    {
        public UnityEvent onPush = new UnityEvent();
        public UnityEvent onPop = new UnityEvent();
        public UnityEvent onEnter = new UnityEvent();
        public UnityEvent onExit = new UnityEvent();

        /// <summary>
        /// Player input is ignored while this state is on top.
        /// </summary>
        public bool blockInput;

        /// <summary>
        /// The cursor is hidden while this state is on top.
        /// </summary>
        public bool mouseLock;

        /// <summary>
        /// The screen's enter and exit animation, if any; a state that creates its UI sets it.
        /// </summary>
        public UIStateTween tween;

        /// <summary>
        /// Arguments of the last ChangeStateByType call that gave any.
        /// </summary>
        [HideInInspector]
        public object[] objs;

        /// <summary>
        /// The token this state adds to the time stop, the pause and the invincibility flag, and
        /// removes again.
        /// </summary>
        public readonly BoolTrue BoolTrueLogic = new BoolTrue();

        public abstract UIStateMgr.StateType type { get; }

        public virtual bool GamePause
        {
            get { return false; }
        }

        public virtual bool PlayerInvincible
        {
            get { return false; }
        }

        protected virtual bool TimePauseInternal
        {
            get { return false; }
        }

        public bool TimePaused
        {
            get { return TimePauseInternal; }
        }

        public virtual bool focusUiTotalEnable
        {
            get { return false; }
        }

        public virtual bool focusUiBubbleEnable
        {
            get { return focusUiTotalEnable; }
        }

        public virtual bool focusUiHitNumEnable
        {
            get { return focusUiTotalEnable; }
        }

        public virtual bool miniMapEnable
        {
            get { return false; }
        }

        public virtual bool tipsEnable
        {
            get { return false; }
        }

        public virtual bool missionSpecialitemEnable
        {
            get { return true; }
        }

        public virtual bool playerGuideEnable
        {
            get { return false; }
        }

        public virtual bool engagementUIEnable
        {
            get { return false; }
        }

        public virtual bool dungeonUIEnable
        {
            get { return false; }
        }

        public virtual bool vpBarEnable
        {
            get { return false; }
        }

        public void OnPush()
        {
            onPush.Invoke();
        }

        public void OnPop()
        {
            onPop.Invoke();
        }

        public void OnEnter()
        {
            onEnter.Invoke();
        }

        public void OnExit()
        {
            onExit.Invoke();
        }

        public virtual void OnUpdate(float deltaTime)
        {
        }

        public virtual void OnEsc()
        {
        }

        /// <summary>
        /// Plays the screen's animation: backward when it leaves (pop true), forward when it comes.
        /// </summary>
        public void Tween(bool pop)
        {
            if (tween != null)
            {
                tween.Play(pop);
            }
        }
    }
}
