namespace RensaTia
{
    /// <summary>
    /// Names one scene item: ids are unique within a type only.
    /// </summary>
    public class SceneItemIdentity
    {
        public SceneItemType type;
        public int id;

        public SceneItemIdentity(SceneItemType type, int id)
        {
            this.type = type;
            this.id = id;
        }
    }

    /// <summary>
    /// What AddOrRemoveIconStack does with its entry.
    /// </summary>
    public enum HoverInfoOrRemove
    {
        Add = 0,
        Remove = 1,
    }
}
