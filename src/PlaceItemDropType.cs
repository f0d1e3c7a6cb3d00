/// <summary>
/// Drop source kinds for placed items; None is zero and so is the default value.
/// </summary>
public enum PlaceItemDropType
{
    None,
    Monster,
    NPC,
}
