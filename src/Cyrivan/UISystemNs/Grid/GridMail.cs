namespace Cyrivan.UISystemNs.Grid
{
    /// <summary>
    /// A letter in the mailbox strip: its icon and title.
    /// </summary>
    public class GridMail : GridElement
    {
    }
}
