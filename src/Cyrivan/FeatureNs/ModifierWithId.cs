/*
 * Id-keyed modifiers parse an id string such as "3#2~5" into (id, weight) pairs and expose one id
 * through Id. ModifierIdRatio and ModifierIdPlusValue feed ModifierGroupIdRatioPlusValue.
 * ModifierNpcIdWeightProbability adds an NPC id and a CanExecute roll for
 * ModifierGroupIdProbability.
 */
using UnityEngine;
using Cyrivan.MissionNs;

namespace Cyrivan.FeatureNs
{
    public abstract class ModifierWithId : Modifier
    {
        /// <summary>
        /// Each pair holds the id in value1 and its weight in the second slot. Split always yields
        /// at least one part, so ParseId always produces at least one entry.
        /// </summary>
        public DoubleValue<int, int>[] id;

        public ModifierWithId(string idStr, string value)
            : base(value)
        {
            id = ParseId(idStr);
        }

        public int Id
        {
            get
            {
                // A single entry returns its id directly. With more entries, each read is
                // delegated to MathUtils.RandomWeightPickOne over all the pairs.
                if (id.Length == 1)
                    return id[0].value1;
                else
                    return MathUtils.RandomWeightPickOne(id);
            }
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
        /// Like the constructor, this replaces the ids from the first part and passes the second
        /// part to the base. With fewer than two parts, both stay untouched.
        /// </summary>
        public override void SetParam(string str)
        {
            string[] str1 = ParseParam(str);
            if (str1 == null || str1.Length < 2)
                return;
            id = ParseId(str1[0]);
            base.SetParam(str1[1]);
        }

        /// <summary>
        /// Example: "3#2~5" gives [(3, 2), (5, 1)], because an entry without "#" gets weight 1.
        /// Segments after a second "#" are ignored, and a non-numeric id or weight makes int.Parse
        /// throw.
        /// </summary>
        private DoubleValue<int, int>[] ParseId(string value)
        {
            string[] strAry = value.Split('~');
            DoubleValue<int, int>[] idValue = new DoubleValue<int,int>[strAry.Length];
            for (int i = 0; i < strAry.Length; i++)
            {
                string[] strIdWeight = strAry[i].Split('#');
                DoubleValue<int, int> idDoubleValue;
                if (strIdWeight.Length == 1)
                {
                    idDoubleValue = new DoubleValue<int, int>(int.Parse(strIdWeight[0]), 1);
                }
                else
                {
                    idDoubleValue = new DoubleValue<int,int>(int.Parse(strIdWeight[0]), int.Parse(strIdWeight[1]));
                }

                idValue[i] = idDoubleValue;
            }
            return idValue;
        }
    }

    public class ModifierIdRatio : ModifierWithId
    {
        public ModifierIdRatio(string idStr, string value)
            : base(idStr, value)
        {
        }

        public static ModifierIdRatio CreateMIRFromString(string str)
        {
            string[] str1 = ParseParam(str);
            if (str1 == null || str1.Length < 2)
                return null;
            return new ModifierIdRatio(str1[0], str1[1]);
        }
    }

    public class ModifierIdPlusValue : ModifierWithId
    {
        public ModifierIdPlusValue(string idStr, string value)
            : base(idStr, value)
        {
        }

        public static ModifierIdPlusValue CreateMODIFromString(string str)
        {
            string[] str1 = ParseParam(str);
            if (str1 == null || str1.Length < 2)
                return null;
            return new ModifierIdPlusValue(str1[0], str1[1]);
        }
    }

    public class ModifierIdWeightProbability : ModifierWithId
    {
        public ModifierIdWeightProbability(string idStr, string value)
            : base(idStr, value)
        {
        }

        /// <summary>
        /// Read from the first element of the base value array when that array is set, otherwise
        /// from the first element of valueInt.
        /// </summary>
        float Probability
        {
            get
            {
                if (this.value != null)
                    return this.value[0];
                else
                    return this.valueInt[0];
            }
        }

        /// <summary>
        /// A chance at or below 0 fails without rolling. Otherwise the check passes when
        /// Random.Range(0f, 1f) is at most the chance, so a chance of 1 or more always passes.
        /// Example: a chance of 0.25 passes about a quarter of the time.
        /// </summary>
        public bool CanExecute()
        {
            if (Probability <= 0f)
                return false;
            if (UnityEngine.Random.Range(0f, 1f) <= Probability)
                return true;
            return false;
        }

        public static ModifierIdWeightProbability CreateMIWPFromString(string str)
        {
            string[] str1 = ParseParam(str);
            if (str1 == null || str1.Length < 2)
                return null;
            return new ModifierIdWeightProbability(str1[0], str1[1]);
        }
    }

    public class ModifierNpcIdWeightProbability : ModifierIdWeightProbability
    {
        int npcId;

        public ModifierNpcIdWeightProbability(string idStr, string value, int npcId)
            : base(idStr, value)
        {
            this.npcId = npcId;
        }

        public int NpcId
        {
            get
            {
                return npcId;
            }
        }

        /// <summary>
        /// Needs three parts: the id string, the value and an NPC id that int.Parse must accept.
        /// Fewer parts return null.
        /// </summary>
        public static ModifierNpcIdWeightProbability CreateMNIWPFromString(string str)
        {
            string[] str1 = ParseParam(str);
            if (str1 == null || str1.Length < 3)
                return null;
            return new ModifierNpcIdWeightProbability(str1[0], str1[1], int.Parse(str1[2]));
        }
    }
}
