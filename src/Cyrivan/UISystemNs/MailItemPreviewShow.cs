using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The camera rig that renders a letter's gift for the mailbox, placed away from the scene.
    /// </summary>
    public class MailItemPreviewShow : MonoBehaviour
    {
    }
}
