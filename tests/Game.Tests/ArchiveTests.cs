/*
 * Round-trips the current player save. With no file yet, LoadCurPlayer returns false.
 * SaveCurPlayer then writes the file at CurPlayerPath. After JumpToWakeUpTime moves the clock
 * away, loading puts back the saved game date and time and sets Version to CurVersion.
 */
using System.IO;
using Cyrivan;
using Cyrivan.ArchiveNs;
using Fenbemex;
using Xunit;

namespace Game.Tests
{
    public class ArchiveTests
    {
        [Fact]
        public void SaveCurPlayerWritesTheModulesAndLoadingPutsThemBack()
        {
            using (new StartedGame())
            {
                Archive archive = Singleton<Archive>.Instance;
                Assert.False(archive.LoadCurPlayer());

                GameDateTime saved = new GameDateTime(1, 2, 3, 14, 30, 0);
                TimeManager.Self.SetDateTime(saved, false, TimeManager.JumpingType.Test);
                archive.SaveCurPlayer();
                Assert.True(File.Exists(Archive.CurPlayerPath));

                TimeManager.Self.JumpToWakeUpTime();
                Assert.NotEqual(saved, TimeManager.Self.DateTime);
                Assert.True(archive.LoadCurPlayer());
                Assert.Equal(saved, TimeManager.Self.DateTime);
                Assert.Equal(Archive.CurVersion, archive.Version);
            }
        }
    }
}
