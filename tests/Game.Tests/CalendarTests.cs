/*
 * Pins the game calendar's arithmetic and parsing. The default date is year 1, month 1, day 1, and
 * months roll over into years. Out-of-range input throws ArgumentOutOfRangeException, date
 * differences come back as GameTimeSpan, and day of week counts from the first day.
 */
using System;
using Fenbemex;
using Xunit;

namespace Game.Tests
{
    // The game calendar (4 months of 28 days), as the GameDateTime_Test1..5 context-menu checks use it.
    public class CalendarTests
    {
        [Fact]
        public void AddMonthsCarriesIntoYearsAndDaysLandInTheReachedMonth()
        {
            GameDateTime start = new GameDateTime();
            // Four months make a year, so four months after the default date is the first day of
            // year 2.
            Assert.Equal(new GameDateTime(2, 1, 1), start.AddMonths(4));

            GameDateTime stepped = start;
            for (int i = 0; i < 8; i++)
            {
                stepped = stepped.AddMonths(1);
            }
            // Eight single-month steps must equal one eight-month jump, so stepping carries into
            // the year the same way.
            Assert.Equal(start.AddMonths(8), stepped);

            // Month 1 plus 7 is month 8, which is year 2, month 4; day 1 plus 2 is day 3.
            GameDateTime date = start.AddMonths(7).AddDays(2);
            Assert.Equal(2, date.Year);
            Assert.Equal(4, date.Month);
            Assert.Equal(3, date.Day);
            Assert.True(date > start);
        }

        [Fact]
        public void DatesOutsideTheCalendarAreRejected()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => new GameDateTime().AddMonths(-1));
            // Day 29 is past a 28-day month; month 5 on the next line is past the fourth.
            Assert.Throws<ArgumentOutOfRangeException>(() => new GameDateTime(235, 3, 29));
            Assert.Throws<ArgumentOutOfRangeException>(() => new GameDateTime(1, 5, 1));
        }

        [Fact]
        public void ParsersReadDatesTimesAndSpans()
        {
            // Days come before the dot and hours, minutes and seconds after it; ToString gives the
            // same text back.
            GameTimeSpan span = GameTimeSpanParser.Parse("1.08:00:00");
            Assert.Equal(1, span.Days);
            Assert.Equal(8, span.Hours);
            Assert.Equal("1.08:00:00", span.ToString());
            // The three-argument span is hours, minutes and seconds, read here with ':' as the
            // separator.
            Assert.Equal(new GameTimeSpan(14, 0, 0), GameTimeSpanParser.ParseHourMinuteSecod("14:00:00", ':'));

            // Dates are month/day with an optional year after; without one the year is 1.
            GameDateTime noYear = GameDateTime.ParseYearMonthDay("3/20");
            Assert.Equal(new GameDateTime(1, 3, 20), noYear);
            Assert.Equal(2008, GameDateTime.ParseYearMonthDay("3/20/2008").Year);
            // The full form joins date and time with '-'; a date alone throws.
            Assert.Equal(new GameDateTime(2, 3, 15, 13, 5, 0), GameDateTime.ParseFullTime("3/15/2-13:05:00"));
            Assert.ThrowsAny<Exception>(() => GameDateTime.ParseFullTime("3/15/2"));
        }

        [Fact]
        public void DifferencesOfDatesAreSpans()
        {
            GameTimeSpan days = new GameDateTime(1, 1, 15) - new GameDateTime(1, 1, 1);
            Assert.Equal(14, days.Days);
            // Add returns the summed span; the four-argument constructor starts with days.
            Assert.Equal(new GameTimeSpan(15, 0, 0, 0), days.Add(new GameTimeSpan(1, 0, 0, 0)));

            GameTimeSpan hour = new GameDateTime(1, 1, 1, 6, 1, 1) - new GameDateTime(1, 1, 1, 5, 1, 1);
            Assert.Equal(1, hour.Hours);
            Assert.Equal(0, hour.Days);
            // With no days or hours, only minutes and seconds are printed.
            Assert.Equal("30:30", new GameTimeSpan(0, 30, 30).ToString());
        }

        [Fact]
        public void DayOfWeekCountsFromTheFirstDay()
        {
            // Day 1 gives 1, day 5 gives 5 and day 7 gives 0, as the day counted modulo 7 would.
            Assert.Equal(1, new GameDateTime(1, 1, 1).DayOfWeek);
            Assert.Equal(0, new GameDateTime(1, 1, 7).DayOfWeek);
            Assert.Equal(5, new GameDateTime(1, 1, 5).DayOfWeek);
        }
    }
}
