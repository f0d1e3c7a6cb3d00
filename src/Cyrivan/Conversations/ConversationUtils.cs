using Cyrivan.ItemSystem;
using Cyrivan.ModuleNs;

namespace Cyrivan.Conversations
{
    /// <summary>
    /// Fills the item a line asks for into its text: {ItemName} the item's name, {ItemCount} how
    /// many.
    /// </summary>
    public static class ConversationUtils
    {
        public static string ReplaceItemContent(string text, int itemId, int itemCount)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            ItemCommon item = Module<ItemDataMgr>.Self.GetItemBaseData(itemId);
            string name = item != null ? item.Name : string.Empty;
            return text.Replace("{ItemName}", name).Replace("{ItemCount}", itemCount.ToString());
        }
    }
}
