namespace Cyrivan.TipsNs
{
    /// <summary>
    /// The frame a tip's icon is shown in; None is a plain icon.
    /// </summary>
    public enum IconRank
    {
        None,
    }
}
