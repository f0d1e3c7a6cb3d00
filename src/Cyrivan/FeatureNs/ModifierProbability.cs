/*
 * Probability modifiers roll against a chance before they apply their base value. The chance is
 * the parsed probability times the current multiple, and a successful roll yields the base
 * Modifier value at multiple 1.
 */
using UnityEngine;

namespace Cyrivan.FeatureNs
{
    public abstract class ModifierProbability : Modifier
    {
        private float probability = 0;

        public ModifierProbability(float probability, string value)
            : base(value)
        {
            this.probability = probability;
        }

        protected bool CheckProbability()
        {
            // Example: probability 0.1 at multiple 3 gives a 0.3 chance, compared against
            // Random.Range(0f, 1f).
            if (GetValue(multiple) > UnityEngine.Random.Range(0f, 1f))
                return true;
            return false;
        }

        /// <summary>
        /// Because GetValue is overridden, level scaling and both descriptions act on the chance
        /// rather than on the effect size.
        /// </summary>
        protected override float GetValue(float mul)
        {
            return probability * mul;
        }

        public override float GetInfluenceValue()
        {
            // base.GetValue(1f) bypasses the override above, so the effect itself does not scale
            // with multiple.
            if (CheckProbability())
                return base.GetValue(1f);
            return 0f;
        }

        public override string FillDesc(string text)
        {
            return DescriptionFiller.FillPercent(text, GetValue(multiple));
        }

        public override string FillNextDesc(string text)
        {
            return DescriptionFiller.FillPercent(text, GetValue(NextMultiple));
        }

        /// <summary>
        /// Expects the probability in the first part and the value in the second. With fewer than
        /// two parts the modifier is left unchanged.
        /// </summary>
        public override void SetParam(string str)
        {
            string[] str1 = ParseParam(str);
            if (str1 == null || str1.Length < 2)
                return;
            probability = float.Parse(str1[0], System.Globalization.CultureInfo.InvariantCulture);
            base.SetParam(str1[1]);
        }
    }

    public class ModifierProbabilityRatio : ModifierProbability
    {
        public ModifierProbabilityRatio(float probability, string value) : base(probability, value)
        {
        }

        /// <summary>
        /// Returns null when there are fewer than two parts; a non-numeric probability makes
        /// float.Parse throw.
        /// </summary>
        public static ModifierProbabilityRatio CreateMPRFromString(string str)
        {
            string[] str1 = ParseParam(str);
            if (str1 == null || str1.Length < 2)
                return null;
            return new ModifierProbabilityRatio(float.Parse(str1[0], System.Globalization.CultureInfo.InvariantCulture), str1[1]);
        }
    }

    public class ModifierProbabilityPlusValue : ModifierProbability
    {
        public ModifierProbabilityPlusValue(float probability, string value)
            : base(probability, value)
        {
        }

        public static ModifierProbabilityPlusValue CreateMPPVFromString(string str)
        {
            string[] str1 = ParseParam(str);
            if (str1 == null || str1.Length < 2)
                return null;
            return new ModifierProbabilityPlusValue(float.Parse(str1[0], System.Globalization.CultureInfo.InvariantCulture), str1[1]);
        }
    }
}
