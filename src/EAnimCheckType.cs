/// <summary>
/// Kinds of animation check; Max follows the five real members and equals their count.
/// </summary>
public enum EAnimCheckType
{
    FishingEnd,
    FishingEnd_Interrupt,
    FishingRopeThrow,
    LeisureEnd,
    FishingEnd_Up,

    Max
}
