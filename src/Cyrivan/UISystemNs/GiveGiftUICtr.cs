using System;
using Cyrivan.ItemSystem;
using Cyrivan.ModuleNs;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The gift picker: one button (a copy of item) per item of the bag the player may give; the
    /// item chosen goes to the giver's callback, escape to its cancel callback; either closes the
    /// screen.
    /// </summary>
    public class GiveGiftUICtr : MonoBehaviour
    {
        [SerializeField]
        Button item;

        Action<ItemObject> callBack;
        Action cancelCallBack;

        void Start()
        {
            foreach (ItemObject gift in Module<Player>.Self.bag.GetAllItems())
            {
                if (Module<Player>.Self.CanGiveGift(gift))
                {
                    GameObject button = GameUtils.AddChild(item.transform.parent.gameObject, item.gameObject);
                    button.SetActive(true);
                    button.GetComponent<TextMeshProUGUI>().text = gift.ItemBase.Name;
                    button.GetComponent<Button>().onClick.AddListener(() => Give(gift));
                }
            }
        }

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
