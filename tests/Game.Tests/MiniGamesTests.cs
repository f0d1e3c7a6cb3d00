using System.Collections.Generic;
using Cyrivan;
using Cyrivan.Festival;
using Cyrivan.ModuleNs;
using Fenbemex;
using Xunit;

namespace Game.Tests
{
    public class MiniGamesTests
    {
        static void SetTime(int month, int day, int hour)
        {
            Module<TimeManager>.Self.SetDateTime(new GameDateTime(1, month, day, hour, 0, 0), true, TimeManager.JumpingType.Test);
        }

        // J16: the festival of the day (dates end it early, it cancels dates in its activity hours).
        [Fact]
        public void TheFestivalRunsItsDaysAndItsActivityBeginsAtItsHour()
        {
            using (new StartedGame())
            {
                FestivalMgr festivals = Module<FestivalMgr>.Self;
                List<int> entered = new List<int>();
                festivals.OnActivityEnter += entered.Add;

                SetTime(4, 14, 12);
                Assert.Equal(FestivalEnum.Max, festivals.festival);
                Assert.False(festivals.HasActivity());

                SetTime(4, 15, 8);
                Assert.Equal(FestivalEnum.WinterSolstics, festivals.festival);
                Assert.False(festivals.HasActivity());
                Assert.Empty(entered);

                SetTime(4, 15, 10);
                Assert.Equal(4, festivals.activity);
                Assert.Equal(new[] { 4 }, entered);

                // Past midnight the activity goes on until 2 o'clock, still the festival's day.
                SetTime(4, 16, 1);
                Assert.True(festivals.HasActivity());
                Assert.Equal(FestivalEnum.WinterSolstics, festivals.festival);
                SetTime(4, 16, 2);
                Assert.False(festivals.HasActivity());
                Assert.Equal(new[] { 4 }, entered);
                SetTime(4, 16, 12);
                Assert.Equal(FestivalEnum.Max, festivals.festival);
            }
        }
    }
}
