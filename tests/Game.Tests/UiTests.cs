/*
 * xUnit tests for smaller game services, each run inside a fresh StartedGame scope: the mailbox,
 * tips, workshop reputation, the map mark, the newsstand and the indicator registry. Several tests
 * change state after Archive.SaveCurPlayer and then call LoadCurPlayer. They check that the load
 * brings back what was saved and drops what came after. Listeners hooked to events record what the
 * services report, so results are checked without any UI.
 */
using System.Collections.Generic;
using Cyrivan;
using Cyrivan.ArchiveNs;
using Cyrivan.GuildRanking;
using Cyrivan.IndicatorNs;
using Cyrivan.MailNs;
using Cyrivan.MapNs;
using Cyrivan.ModuleNs;
using Cyrivan.Newsstand;
using Cyrivan.TipsNs;
using Cyrivan.UISystemNs;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class UiTests
    {
        [Fact]
        public void MailboxKeepsLettersWithTheirReadStateAcrossSaveAndLoad()
        {
            using (new StartedGame())
            {
                MailManager mailbox = Module<MailManager>.Self;
                mailbox.SendToMailBox(MailFactory.Create(1));
                mailbox.SendToMailBox(MailNotificationFactory.Create(3, 2));
                // Only the first letter is marked read before the save.
                mailbox.MailList[0].SetReaded(true);
                Singleton<Archive>.Instance.SaveCurPlayer();

                // This third letter comes after the save, so the load must drop it.
                mailbox.SendToMailBox(MailFactory.Create(2));
                Assert.True(Singleton<Archive>.Instance.LoadCurPlayer());

                MailItemBase[] mails = mailbox.MailList;
                Assert.Equal(2, mails.Length);
                // The load gives back the two saved letters in order. The one marked read reports
                // Empty, and the unread notification does not.
                Assert.True(mails[0].Empty);
                Assert.False(mails[1].Empty);
                Assert.Equal(MailType.Notification, mails[1].Type);
                // The second Create argument, 2, appears in the notification's text as the number
                // of days.
                Assert.Equal("Your research will be done in 2 days.", mails[1].GetContent());
                Assert.Equal("January 1", mails[1].GetSendDate());
            }
        }

        [Fact]
        public void MailFactoryGivesNothingForAnIdNotInTheTable()
        {
            using (new StartedGame())
            {
                Assert.Null(MailFactory.Create(999));
            }
        }

        [Fact]
        public void TipsGoToTheListenerAndATipLineHidesAfterItsTime()
        {
            using (new StartedGame())
            {
                object[] got = null;
                Singleton<TipsMgr>.Instance.TipsEvent += o => got = o;
                Singleton<TipsMgr>.Instance.Send("hello", TipsType.System);
                // The listener receives the text and the tip type together, as one object array.
                Assert.Equal(new object[] { "hello", TipsType.System }, got);

                // A LackOf tip is shown in red on the single Tips line of the instantiated tips
                // object.
                UIUtils.ShowTips(TipsLevel.LackOf, "no money", 1f);
                TextMeshProUGUI line = GameObject.Find("Tips(Clone)").transform.Find("Tips").GetComponent<TextMeshProUGUI>();
                Assert.True(line.gameObject.activeSelf);
                Assert.Equal(Color.red, line.color);
                EngineLoop.Tick(0.6f);
                UIUtils.ShowTipsMode2("sold", Color.white, 1f);
                EngineLoop.Tick(0.6f);
                Assert.Equal("sold", line.text);
                Assert.True(line.gameObject.activeSelf);
                EngineLoop.Tick(0.6f);
                Assert.False(line.gameObject.activeSelf);
            }
        }

        [Fact]
        public void WorkshopReputationSetsItsLevelOrdersAndRankAndIsSaved()
        {
            using (new StartedGame())
            {
                GuildRankingManager guild = Module<GuildRankingManager>.Self;
                object[] tip = null;
                Singleton<TipsMgr>.Instance.TipsEvent += o => tip = o;
                // A new player starts at level 1, with 1 order and rank 3.
                Assert.Equal(1, guild.GetPlayerWorkshopRepLevel());
                Assert.Equal(1, guild.GetPlayerReceiveOrderCount());
                Assert.Equal(3, guild.GetPlayerRanking());

                // With true, adding reputation sends a tip with the amount. Adding 120 moves the
                // level, order count and rank together.
                guild.AddPlayerReputation(120, true);
                Assert.Equal("Reputation +120", tip[0]);
                Assert.Equal(2, guild.GetPlayerWorkshopRepLevel());
                Assert.Equal(2, guild.GetPlayerReceiveOrderCount());
                Assert.Equal(2, guild.GetPlayerRanking());
                Singleton<Archive>.Instance.SaveCurPlayer();

                // A large loss drops the level and rank back. The load then restores the level
                // saved at 2.
                guild.AddPlayerReputation(-500, false);
                Assert.Equal(1, guild.GetPlayerWorkshopRepLevel());
                Assert.Equal(3, guild.GetPlayerRanking());
                Singleton<Archive>.Instance.LoadCurPlayer();
                Assert.Equal(2, guild.GetPlayerWorkshopRepLevel());
            }
        }

        [Fact]
        public void TheMapMarkShowsOnTheMapsAndIsSaved()
        {
            using (new StartedGame())
            {
                MapModule map = Module<MapModule>.Self;
                MapMgr maps = Singleton<MapMgr>.Instance;
                int shown = maps.count;
                // A second AddMark replaces the first mark, so the map list grows by one entry,
                // not two. curMark is the last one added.
                map.AddMark(new MarkIcon(new Vector3(1, 2, 3), "Main"));
                map.AddMark(new MarkIcon(new Vector3(4, 5, 6), "Main"));
                Assert.Equal(shown + 1, maps.count);
                Singleton<Archive>.Instance.SaveCurPlayer();

                // Removing the mark clears curMark and takes its entry off the maps.
                map.RemoveMark(map.curMark);
                Assert.Null(map.curMark);
                Assert.Equal(shown, maps.count);
                Singleton<Archive>.Instance.LoadCurPlayer();
                // The load restores the saved mark at (4, 5, 6), as the last map entry with the
                // mark icon.
                Assert.Equal(new Vector3(4, 5, 6), map.curMark.GetPos());
                Assert.Equal(MapIcon.MARKICON, maps.Get(maps.count - 1).GetIcon());
                // The mark is removed again so the loaded one does not stay in the map list.
                map.RemoveMark(map.curMark);
            }
        }

        [Fact]
        public void AMonthsNewspaperCarriesItsArticlesByChanceTheSameEachTime()
        {
            using (new StartedGame())
            {
                Assert.Contains(2, NewsstandTime.GetNewsPaper(2, 1, 7).ConvertAll(t => t.ContentID));
                // The same arguments give the same list. With these, only content 2 is carried.
                Assert.Equal(new[] { 2 }, NewsstandTime.GetNewsPaper(1, 2, 7).ConvertAll(t => t.ContentID));
                int withSecond = 0;
                for (int seed = 0; seed < 40; seed++)
                {
                    // For each of 40 seeds, the same call twice gives the same list, and content 1
                    // always comes first.
                    List<int> issue = NewsstandTime.GetNewsPaper(1, 1, seed).ConvertAll(t => t.ContentID);
                    Assert.Equal(issue, NewsstandTime.GetNewsPaper(1, 1, seed).ConvertAll(t => t.ContentID));
                    Assert.Equal(1, issue[0]);
                    // This counts the articles past the first. Between 1 and 39 extras over 40
                    // seeds shows the extra article appears for some seeds but not for all.
                    withSecond += issue.Count - 1;
                }
                Assert.InRange(withSecond, 1, 39);
                NewsstandContent ad = NewsstandContent.GetNewsstandContentById(8001);
                Assert.Equal("Your workshop", TextMgr.GetStr(ad.TitleID));
                // An id with no content gives null.
                Assert.Null(NewsstandContent.GetNewsstandContentById(5));
            }
        }

        /// <summary>
        /// Implements IIndicator with fixed values only, so the registry test has an object to add
        /// and remove by identity.
        /// </summary>
        class Marker : IIndicator
        {
            public Vector3 GetPos() { return Vector3.zero; }
            public string GetText() { return ""; }
            public Sprite GetIndicatorInfoIcon() { return null; }
            public int GetLvl() { return 1; }
            public float GetHpPercent() { return 1f; }
            public BloodBarType GetBloodBarType() { return BloodBarType.Human; }
            public Cyrivan.Missions.MissionIconType GetMissionIcon() { return default(Cyrivan.Missions.MissionIconType); }
            public int GetStoreID() { return 0; }
            public Transform GetTransform() { return null; }
            public bool IsEngagement() { return false; }
            public bool IsPlay() { return false; }
            public bool HasItem() { return false; }
            public bool IsBigHpBar() { return false; }
        }

        [Fact]
        public void IndicatorMgrKeepsEachIndicatorOnceAndTellsOfAddAndRemove()
        {
            using (new StartedGame())
            {
                IndicatorMgr mgr = Module<IndicatorMgr>.Self;
                List<bool> events = new List<bool>();
                mgr.eventor += arg => events.Add(arg.isAdd);
                Marker marker = new Marker();
                // Adding the same marker twice keeps it once, and removing it twice leaves the
                // registry empty without error. The listener sees exactly one add and one remove.
                mgr.Add(marker);
                mgr.Add(marker);
                Assert.Equal(1, mgr.count);
                Assert.Same(marker, mgr.Get(0));
                mgr.Remove(marker);
                mgr.Remove(marker);
                Assert.Equal(0, mgr.count);
                Assert.Equal(new[] { true, false }, events);
            }
        }
    }
}
