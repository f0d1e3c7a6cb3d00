using System.Collections.Generic;

namespace Cyrivan.Newsstand
{
    /// <summary>
    /// When an article can be in the paper (Newsstand_Time): its month, its year (0: every year)
    /// and the chance in percent that an issue of that month carries it.
    /// </summary>
    public class NewsstandTime
    {
        [DbReader.DbField("year", ',')]
        public int Year;
        [DbReader.DbField("month", ',')]
        public int Month;
        [DbReader.DbField("content_id", ',')]
        public int ContentID;
        [DbReader.DbField("chance", ',')]
        public int Chance;

        /// <summary>
        /// The articles of a month's issue, in table order. The seed (the save's) with the year and
        /// month decides the chances, so an issue reads the same each time it is opened.
        /// </summary>
        public static List<NewsstandTime> GetNewsPaper(int year, int month, int seed)
        {
            System.Random random = new System.Random(seed + year * 12 + month);
            List<NewsstandTime> paper = new List<NewsstandTime>();
            foreach (NewsstandTime time in DbReader.Read<NewsstandTime>(LocalDb.cur.ReadFullTable("Newsstand_Time")))
            {
                if (time.Month == month && (time.Year == 0 || time.Year == year) && random.Next(100) < time.Chance)
                {
                    paper.Add(time);
                }
            }
            return paper;
        }
    }
}
