using UnityEngine;

namespace Cyrivan.UISystemNs.Grid
{
    /// <summary>
    /// A cell showing a picture: disabled, its icon and number are hidden (an empty slot).
    /// </summary>
    public class GridIcon : GridElement
    {
        public void Enable()
        {
            clickIcon.gameObject.SetActive(true);
            num.gameObject.SetActive(true);
        }

        public void Disable()
        {
            clickIcon.gameObject.SetActive(false);
            num.gameObject.SetActive(false);
        }

        public void SetImage(Sprite sprite)
        {
            clickIcon.sprite = sprite;
        }
    }
}
