using UnityEngine;

namespace Cyrivan.TipsNs
{
    /// <summary>
    /// The money icon of a number tip; two money tips are the same, so their amounts add up.
    /// </summary>
    public class MoneyTip : ITipShow
    {
        public bool Equal(ITipShow compare)
        {
            return compare is MoneyTip;
        }

        public string GetSpritePath()
        {
            return "Sprites/Package/money";
        }

        public Sprite GetSprite()
        {
            return Resources.Load<Sprite>(GetSpritePath());
        }
    }
}
