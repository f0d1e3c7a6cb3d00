namespace Cyrivan.PKSystemNs
{
    /// <summary>
    /// 状态逻辑
    /// </summary>
    public class PKSystem_StateLogic
    {

		/// <summary>
		/// 处于状态
		/// </summary>
		public enum StateEnum
		{
			/// <summary>
			/// 开始选择挑战对手状态
			/// </summary>
			Start,
			/// <summary>
			/// 战斗状态
			/// </summary>
			Fighting,
			/// <summary>
			/// 面已败兴而归
			/// </summary>
			KO,
			/// <summary>
			/// 逃跑
			/// </summary>
			ESC,
			/// <summary>
			/// 强制挂掉
			/// </summary>
			Teminate,
		}

		/// <summary>
		/// 当前状态
		/// </summary>
		StateEnum mState;

        /// <summary>
        /// 战斗血量监听
        /// </summary>
        bool mBattleHPListener;

		/// <summary>
		/// 当前是什么状态
		/// </summary>
		public StateEnum State
		{
			get{ return mState; }
		}

        /// <summary>
        /// 当前状态改变
        /// </summary>
        public event System.Action<StateEnum> OnStateChangeCB;

        public PKSystem_StateLogic() { }

        public void Init() { }

		/// <summary>
		/// 改变当前状态
		/// </summary>
		public void ChangeState(StateEnum state)
		{
			// Listeners are told on every call, even when the state is the same as before.
			mState = state;

			if (OnStateChangeCB != null) {
				OnStateChangeCB(state);
			}
		}
    }
}
