namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The emojis by id, from the Emoji table.
    /// </summary>
    public static class EmojiMngr
    {
        /// <summary>
        /// Null for an id not in the table.
        /// </summary>
        public static EmojData GetEmojiData(int id)
        {
            SqliteDataReader reader = LocalDb.cur.SelectWhereSingle("Emoji", "*", "id", " = ", "'" + id + "'");
            return reader.Read() ? DbReader.ReadItem<EmojData>(reader) : null;
        }
    }
}
