/*
 * Checks three parts of the act rules against the game's data. An Attr is built from a template
 * row and changed by plus, ratio and status modifiers. An ExpLevel is raised by experience and
 * restored from a stream. ClashResolver.Do turns an attacker, a hit and a defender into an
 * HpChange. The first two tests run inside a StartedGame so the tables are loaded; the hit test
 * calls ClashResolver directly and needs no game.
 */
using System.IO;
using Cyrivan;
using Cyrivan.AttrNs;
using Cyrivan.ClashNs;
using Cyrivan.LevelNs;
using Xunit;

namespace Game.Tests
{
    // The act area: attributes, levels, hits.
    public class ActTests
    {
        /// <summary>
        /// Observer hooked into the Attr. It keeps only the data handed to the latest OnChanged, so
        /// after several modifiers it holds the state from before the last change.
        /// </summary>
        class Changes : ModifiableObject<AttrData>.IObserver<AttrData>
        {
            public AttrData old;

            public void OnChanged(AttrData old)
            {
                this.old = old;
            }
        }

        [Fact]
        public void TemplateRowTakesPlusThenRatioOfRawAndStatusesUntilRemoved()
        {
            using (new StartedGame())
            {
                // Create with (1, 99) finds no row and gives null, while (1, 2) below gives a row
                // with HpMax 120.
                Assert.Null(Singleton<RawConstAttrFactory>.Instance.Create(1, 99));
                Attr attr = new Attr();
                Changes changes = new Changes();
                attr.observer = changes;
                attr.SetRaw(Singleton<RawConstAttrFactory>.Instance.Create(1, 2));
                Assert.Equal(120f, attr.Data.HpMax);

                PlusModifier plus = new PlusModifier(new[] { new AttrData.Value { type = AttrType.HpMax, value = 30f } });
                RatioModifier ratio = new RatioModifier(new[] { new AttrData.Value { type = AttrType.HpMax, value = 0.5f } });
                attr.AddModifier(plus);
                attr.AddModifier(ratio);
                // The ratio scales the raw value, not the sum: 120 + 30 + 120 × 0.5 = 210, whereas
                // (120 + 30) × 1.5 would be 225.
                Assert.Equal(210f, attr.Data.HpMax);
                // The last change was adding the ratio, so the observer saw the state with only
                // the plus in force: 120 + 30 = 150.
                Assert.Equal(150f, changes.old.HpMax);

                StatusModifier invincible = new StatusModifier(new[] { Status.Invincible });
                attr.AddModifier(invincible);
                Assert.True(attr.Data.Invincible);
                Assert.False(attr.Data.Dizzy);
                Assert.True(attr.RemoveModifier(invincible));
                Assert.True(attr.RemoveModifier(plus));
                Assert.False(attr.Data.Invincible);
                // With the plus gone, the ratio still counts from raw: 120 + 60 = 180. The raw
                // data itself never changed.
                Assert.Equal(180f, attr.Data.HpMax);
                Assert.Equal(120f, attr.RawData.HpMax);
            }
        }

        [Fact]
        public void ExperienceRaisesLevelsByTheTableAndTheTopKeepsNone()
        {
            using (new StartedGame())
            {
                ExpLevel level = new ExpLevel(1);
                // 150 experience at level 1: 100 of it reaches level 2, 50 is left over, and 200
                // is needed for level 3.
                level.AddExp(150);
                Assert.Equal(2, level.level);
                Assert.Equal(50, level.exp);
                Assert.Equal(200, level.nextLevelExp);

                MemoryStream stream = new MemoryStream();
                level.Serialize(new BinaryWriter(stream));
                // 50 + 500 passes the 200 needed for level 3. Level 3 is the top, so the rest is
                // dropped and both counters read zero.
                level.AddExp(500);
                Assert.Equal(3, level.level);
                Assert.Equal(0, level.exp);
                Assert.Equal(0, level.nextLevelExp);

                // Rewind before reading, or the reader would start at the end of what Serialize
                // wrote.
                stream.Position = 0;
                level.Deserialize(new BinaryReader(stream));
                Assert.Equal(new[] { 2, 50 }, new[] { level.level, level.exp });
            }
        }

        [Fact]
        public void HitIsAttackLessDefenceAtLeastOneAndCriticalsDealHalfAgain()
        {
            // Critical 0 keeps the first two hits ordinary. A hit's value is negative because it
            // is hp lost.
            Clasher attacker = new Clasher { atk = 10f, critical = 0f };
            ClashArg arg = new ClashArg { dmg = 5f, attackFactor = 2f };
            HpChange hit = ClashResolver.Do(attacker, arg, new Sufferer { dfc = 5f });
            Assert.Equal(-20f, hit.value);
            Assert.True(hit.atkGreaterThanDfc);

            HpChange blocked = ClashResolver.Do(attacker, arg, new Sufferer { dfc = 40f });
            // Defence 40 is above the attack, so the hit drops to its floor of 1 and
            // atkGreaterThanDfc is false.
            Assert.Equal(-1f, blocked.value);
            Assert.False(blocked.atkGreaterThanDfc);

            attacker.critical = 2f;
            HpChange critical = ClashResolver.Do(attacker, arg, new Sufferer { dfc = 5f, antiCritical = 0.5f });
            Assert.True(critical.critical);
            // A critical deals half again the ordinary hit against the same defence: 20 × 1.5 =
            // 30.
            Assert.Equal(-30f, critical.value);
        }
    }
}
