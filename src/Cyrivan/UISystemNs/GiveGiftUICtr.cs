using System;
using Cyrivan.ItemSystem;
using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The gift picker: the item chosen goes to the giver's callback, escape to its cancel
    /// callback; either closes the screen.
    /// </summary>
    public class GiveGiftUICtr : MonoBehaviour
    {
        Action<ItemObject> callBack;
        Action cancelCallBack;

        public void SetCallBack(Action<ItemObject> callBack)
        {
            this.callBack = callBack;
        }

        public void SetCancelCallBack(Action cancelCallBack)
        {
            this.cancelCallBack = cancelCallBack;
        }

        public void Give(ItemObject item)
        {
            UIStateMgr.Instance.PopState();
            if (callBack != null)
            {
                callBack(item);
            }
        }

        public void Esc()
        {
            UIStateMgr.Instance.PopState();
            if (cancelCallBack != null)
            {
                cancelCallBack();
            }
        }
    }
}
