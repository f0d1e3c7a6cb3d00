using System.Collections.Generic;

namespace Cyrivan.WeatherNs
{
    /// <summary>
    /// Weather fixed for certain dates ("Weather_Config" table: a festival's snow, a story day's
    /// rain); Year -1 holds for every year.
    /// </summary>
    public class WeatherConfig : Singleton<WeatherConfig>, ISingleton
    {
        public class Row
        {
            [DbReader.DbField("Year", ',')]
            public int year;
            [DbReader.DbField("Month", ',')]
            public int month;
            [DbReader.DbField("Day", ',')]
            public int day;
            [DbReader.DbField("Weather", ',')]
            public int weather;
        }

        private List<Row> rows;

        void ISingleton.Init()
        {
            rows = DbReader.Read<Row>(LocalDb.cur.ReadFullTable("Weather_Config"));
        }

        /// <summary>
        /// True with the date's weather put into weather; false leaves it as rolled.
        /// </summary>
        public bool GetWeather(int year, int month, int day, ref WeatherState weather)
        {
            foreach (Row row in rows)
            {
                if ((row.year == -1 || row.year == year) && row.month == month && row.day == day)
                {
                    weather = (WeatherState)row.weather;
                    return true;
                }
            }
            return false;
        }
    }
}
