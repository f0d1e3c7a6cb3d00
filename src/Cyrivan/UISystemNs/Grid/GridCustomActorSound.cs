using TMPro;

namespace Cyrivan.UISystemNs.Grid
{
    /// <summary>
    /// A voice of the character creator: its description; index is the voice's.
    /// </summary>
    public class GridCustomActorSound : GridElement
    {
        public TextMeshProUGUI desc;

        /// <summary>
        /// Marks the voice chosen (or takes the mark away).
        /// </summary>
        public void SetSelect(bool select)
        {
            SelectBg(select);
        }
    }
}
