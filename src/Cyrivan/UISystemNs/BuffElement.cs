/*
 * One icon in the buff row, with a setter for its sprite and a switch that turns its Tweener on or
 * off.
 */
using UnityEngine;
using UnityEngine.UI;
using WhiteCat.Tween;

namespace Cyrivan.UISystemNs
{
    public class BuffElement : MonoBehaviour
    {
        [SerializeField]
        Tweener tweener;
        [SerializeField]
        Image img;

        public void SetIcon(Sprite icon)
        {
            img.sprite = icon;
		}

        public void SetTween(bool enable)
        {
            tweener.enabled = enable;
        }
    }
}
