using Cyrivan.UISystemNs.Grid;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// A slot of the item bar: the item's picture and count.
    /// </summary>
    public class PlayerItemBarSlot : GridIcon
    {
    }
}
