namespace Cyrivan.MailNs
{
    public static class MailLearnBlueprintFactory
    {
        /// <summary>
        /// The letter of the given Mail row (of type LearnCreation), teaching the creation.
        /// </summary>
        public static MailLearnBlueprint Create(int id, int creationId)
        {
            MailLearnBlueprint mail = (MailLearnBlueprint)MailFactory.Create(id);
            mail.CreationId = creationId;
            return mail;
        }
    }
}
