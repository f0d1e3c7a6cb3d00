using System;
using System.Collections.Generic;

namespace Fenbemex
{
    /// <summary>
    /// Waits for several things that finish in any order: each key added must be confirmed, and
    /// OnAsyncConfirmCompleteCB runs when a confirmation that asks for the check finds them all
    /// confirmed.
    /// </summary>
    public class AsyncConfirmTool
    {
        private readonly Dictionary<int, bool> mStates = new Dictionary<int, bool>();

        public Action OnAsyncConfirmCompleteCB;

        public void AddToConfirmTool(int key)
        {
            mStates[key] = false;
        }

        public void ChangeConfirmState(int key, bool state, bool check)
        {
            if (!mStates.ContainsKey(key))
            {
                return;
            }
            mStates[key] = state;
            if (check && !mStates.ContainsValue(false) && OnAsyncConfirmCompleteCB != null)
            {
                OnAsyncConfirmCompleteCB();
            }
        }
    }
}
