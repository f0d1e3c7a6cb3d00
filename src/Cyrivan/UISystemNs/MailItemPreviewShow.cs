namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The camera rig that renders a letter's gift for the mailbox, placed away from the scene: the
    /// gift's model on its stand, as the bag's item preview shows an item.
    /// </summary>
    public class MailItemPreviewShow : MainMenu.PackageUI.ItemPreviewCam
    {
    }
}
