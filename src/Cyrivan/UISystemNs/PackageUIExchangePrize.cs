/*
 * Fills one exchange prize row with give and receive icons and counts, or hides it and shows an
 * invalid reason. When a discounted count differs, it shows that count with the signed change:
 * give 10 discounted to 8 shows "8(-2)", to 12 shows "12(+2)". Both counts turn reddish when
 * canChange is false.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Cyrivan.UISystemNs
{
    public class PackageUIExchangePrize : MonoBehaviour
    {
        [SerializeField]
        Image giveImg;
        [SerializeField]
        TextMeshProUGUI giveText;
        [SerializeField]
        Image receiveImg;
        [SerializeField]
        TextMeshProUGUI receiveText;
        [SerializeField]
        TextMeshProUGUI invalidText;

        [SerializeField]
        GameObject root;
        [SerializeField]
        GameObject invalidRoot;

        /// <summary>
        /// The reddish colour is shared by all instances; normal is taken from giveText in Awake so
        /// restoring uses its original colour.
        /// </summary>
        static Color disable = new Color(1, 0.3f, 0.3f);
        Color normal = Color.white;

        private void Awake()
        {
            normal = giveText.color;
        }

        /// <summary>
        /// Passes the counts as their own discounts, so plain numbers are shown.
        /// </summary>
        public void SetExchange(Sprite give, int giveCount, Sprite receive, int receiveCount, bool canChange = true)
        {
            SetExchange(give, giveCount, receive, receiveCount, giveCount, receiveCount, canChange);
        }

        public void SetExchange(Sprite give, int giveCount, Sprite receive, int receiveCount, int discountGive, int discountReceive, bool canChange = true)
        {
            invalidRoot.SetActive(false);
            root.SetActive(true);
            giveImg.sprite = give;
            giveText.text = giveCount == discountGive ? giveCount.ToString() :
                string.Format("{0}({1}{2})", discountGive.ToString(), discountGive > giveCount ? "+" : string.Empty, (discountGive - giveCount).ToString());
            receiveImg.sprite = receive;
            receiveText.text = receiveCount == discountReceive ? receiveCount.ToString() :
                string.Format("{0}({1}{2})", discountReceive.ToString(), discountReceive > receiveCount ? "+" : string.Empty, (discountReceive - receiveCount).ToString());
            giveText.color = canChange ? normal : disable;
            receiveText.color = canChange ? normal : disable;
        }

        /// <summary>
        /// Only Dislike and LessThanMin set the text; any other value keeps the previous text.
        /// </summary>
        public void SetInvalid(PrizeInvalidType type)
        {
            invalidRoot.SetActive(true);
            root.SetActive(false);

            switch (type)
            {
                case PrizeInvalidType.Dislike:
                    invalidText.text = TextMgr.GetStr(100971);
                    break;
                case PrizeInvalidType.LessThanMin:
                    invalidText.text = TextMgr.GetStr(101080);
                    break;
            }
        }
    }
}
