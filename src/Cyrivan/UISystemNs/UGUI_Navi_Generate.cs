using System.Collections.Generic;
using UnityEngine.UI;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// Links a list's selectables for the gamepad as a grid of the given columns, left to right,
    /// row by row: each goes to its neighbours in the row and the ones above and below it.
    /// </summary>
    public static class UGUI_Navi_Generate
    {
        public static void GenerateNavi(List<Selectable> selectables, int columns)
        {
            for (int i = 0; i < selectables.Count; i++)
            {
                Navigation navi = new Navigation { mode = Navigation.Mode.Explicit };
                if (i % columns > 0)
                {
                    navi.selectOnLeft = selectables[i - 1];
                }
                if (i % columns < columns - 1 && i + 1 < selectables.Count)
                {
                    navi.selectOnRight = selectables[i + 1];
                }
                if (i >= columns)
                {
                    navi.selectOnUp = selectables[i - columns];
                }
                if (i + columns < selectables.Count)
                {
                    navi.selectOnDown = selectables[i + columns];
                }
                selectables[i].navigation = navi;
            }
        }
    }
}
