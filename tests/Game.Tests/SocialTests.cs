/*
 * Checks that the feature module combines modifiers given as "Type_value" strings or as a type and
 * number. The worked value is 10 × the summed ratios plus the summed flat amounts, and removing a
 * modifier by its handle takes its share out. The checks also show that the strings parse the same
 * under a comma-decimal culture, and that a string with no value part is refused. Each test runs
 * inside its own StartedGame.
 */
using System.Globalization;
using Cyrivan.FeatureNs;
using Cyrivan.ModuleNs;
using Xunit;

namespace Game.Tests
{
    public class SocialTests
    {
        // The feature modifiers that favor tiers (and abilities, items) grant, from the start.
        [Fact]
        public void FeatureModifiersAddUpAsRatioAndFlatAmountAndGoAwayWhenRemoved()
        {
            using (new StartedGame())
            {
                FeatureModule features = Module<FeatureModule>.Self;
                // The handle AddModifier returns is what RemoveModifier takes later, so it is
                // kept.
                int ratio = features.AddModifier("TalkFavor_0.5");
                int plus = features.AddModifier("TalkFavor_(+)3");
                // With a 0.5 ratio and a flat +3, ModifyFloat on 10 gives 10 × 0.5 + 3 = 8.
                Assert.Equal(8f, features.ModifyFloat(FeatureType.TalkFavor, 10f), 3);
                features.RemoveModifier(ratio);
                // With the ratio gone only the flat +3 is left; a type with no modifiers at all
                // yields 0, not the input 10.
                Assert.Equal(3f, features.ModifyFloat(FeatureType.TalkFavor, 10f), 3);
                Assert.Equal(0f, features.ModifyFloat(FeatureType.GiftFavor, 10f), 3);
            }
        }

        [Fact]
        public void FeatureModifiersReadTheirDecimalsAlikeUnderACommaLocale()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // Under de-DE the comma is the decimal mark, so a culture-bound parse of "0.5" would
            // not give 0.5 and the sum below would miss 7.5.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                using (new StartedGame())
                {
                    FeatureModule features = Module<FeatureModule>.Self;
                    features.AddModifier("TalkFavor_0.5");
                    features.AddModifier(FeatureType.TalkFavor, 2.5f);
                    // A ratio of 0.5 on 10 plus a flat 2.5 from the numeric overload gives 5 + 2.5
                    // = 7.5.
                    Assert.Equal(7.5f, features.ModifyFloat(FeatureType.TalkFavor, 10f), 3);
                }
            }
            finally
            {
                // The culture is put back in finally so a failed assert doesn't leave de-DE on for
                // later tests.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void AModifierWithoutATypeIsRefused()
        {
            using (new StartedGame())
            {
                // A string with no "_value" part yields -1 instead of a handle.
                Assert.Equal(-1, Module<FeatureModule>.Self.AddModifier("TalkFavor"));
            }
        }
    }
}
