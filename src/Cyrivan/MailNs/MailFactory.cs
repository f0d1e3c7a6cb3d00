namespace Cyrivan.MailNs
{
    /// <summary>
    /// Makes a letter from its row of the Mail table, as the class its type needs.
    /// </summary>
    public static class MailFactory
    {
        public static MailItemBase Create(int id)
        {
            SqliteDataReader reader = LocalDb.cur.SelectWhereSingle("Mail", "*", "id", " = ", "'" + id + "'");
            if (!reader.Read())
            {
                return null;
            }
            switch ((MailType)reader.GetInt32(reader.GetOrdinal("type")))
            {
                case MailType.Notification:
                    return DbReader.ReadItem<MailNotification>(reader);
                case MailType.LearnCreation:
                    return DbReader.ReadItem<MailLearnBlueprint>(reader);
                default:
                    return DbReader.ReadItem<MailItemBase>(reader);
            }
        }
    }
}
