namespace Cyrivan
{
    /// <summary>
    /// The kinds of target whose info the aim shows: an NPC (by NPC id) or an item (by item id).
    /// </summary>
    public class TargetInfoDisplayUIAsset
    {
        public enum UIType
        {
            Npc,
            Item,
        }
    }
}
