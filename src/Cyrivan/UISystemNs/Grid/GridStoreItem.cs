using UnityEngine;

namespace Cyrivan.UISystemNs.Grid
{
    /// <summary>
    /// A shop's ware: its picture, stock and price (what it costs for how many), the mark of a
    /// ware sold out and the mark of a price above the ware's own.
    /// </summary>
    public class GridStoreItem : GridIcon
    {
        public PackageUIExchangePrize prize;
        [SerializeField]
        GameObject soldOutIcon;
        [SerializeField]
        GameObject premiumIcon;

        public void SetSoldOutIcon(bool soldOut)
        {
            soldOutIcon.SetActive(soldOut);
        }

        /// <summary>
        /// premium is the price over the ware's own buying price (1 the same).
        /// </summary>
        public void SetPricePremium(float premium)
        {
            premiumIcon.SetActive(premium > 1f);
        }
    }
}
