namespace Cyrivan.Newsstand
{
    /// <summary>
    /// An article of the newspaper (Newsstand_Content): title and body texts, its small and large
    /// picture.
    /// </summary>
    public class NewsstandContent
    {
        [DbReader.DbField("id", ',')]
        public int ID;
        [DbReader.DbField("title", ',')]
        public int TitleID;
        [DbReader.DbField("body", ',')]
        public int BodyID;
        [DbReader.DbField("pic", ',')]
        public string PicPath;
        [DbReader.DbField("pic_max", ',')]
        public string PicMaxPath;

        public static NewsstandContent GetNewsstandContentById(int id)
        {
            SqliteDataReader reader = LocalDb.cur.SelectWhereSingle("Newsstand_Content", "*", "id", " = ", "'" + id + "'");
            return reader.Read() ? DbReader.ReadItem<NewsstandContent>(reader) : null;
        }
    }
}
