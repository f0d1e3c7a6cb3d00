namespace Cyrivan.MailNs
{
    public static class MailNotificationFactory
    {
        /// <summary>
        /// The notice of the given Mail row, naming days.
        /// </summary>
        public static MailNotification Create(int id, int days)
        {
            MailNotification mail = (MailNotification)MailFactory.Create(id);
            mail.Days = days;
            return mail;
        }
    }
}
