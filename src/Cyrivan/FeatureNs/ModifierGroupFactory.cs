/*
 * Central helpers for feature strings of the form "Type_param". Create maps each FeatureType to
 * the ModifierGroup subclass that parses and combines it. GetType and GetValueAry split the text
 * at underscores, and GetValueShowType tells plus-value modifiers how to show their number. The
 * other static methods strip or read the "(i)", "(c)", "(+)" and "(+i)" markers to turn a param
 * into display text or into a fixed add value, and back again. idGenerator is the process-wide
 * counter that ModifierGroup.AddModifier advances for each new modifier.
 */
using UnityEngine;
using System;

namespace Cyrivan.FeatureNs
{
    public class ModifierGroupFactory
    {
        /// <summary>
        /// Static and never reset in this class, so instance ids only grow for the life of the
        /// process.
        /// </summary>
        public static int idGenerator = 0;

        /// <summary>
        /// Matches the -1 that ModifierGroup.AddModifier returns for a rejected param.
        /// </summary>
        public const int InvalideId = -1;

        public ModifierGroupFactory()
        {
        }

        /// <summary>
        /// All stat-style features share the ratio-plus-value group. Store and product prices are
        /// keyed by id, GomokuReward collects id lists and WeeklyMail makes NPC picks. Any unlisted
        /// type logs an error and returns null, so callers must check the result.
        /// </summary>
        public static ModifierGroup Create(FeatureType type)
        {
            switch (type)
            {
                case FeatureType.VpMax:
                case FeatureType.CpMax:
                case FeatureType.HpMax:
                case FeatureType.Attack:
                case FeatureType.Defence:
                case FeatureType.Critical:
                case FeatureType.AntiCritical:
                case FeatureType.RollVpConsume:
                case FeatureType.FastRunVpConsume:
                case FeatureType.VpRecover:
                case FeatureType.ExpGain:
                case FeatureType.TalkFavor:
                case FeatureType.GiftFavor:
                case FeatureType.CutTreeDmg:
                case FeatureType.BeAttackDmg:
                case FeatureType.QuarryStoneDmg:
                case FeatureType.BuyPrice:
                case FeatureType.SellPrice:
                case FeatureType.PkFavor:
                case FeatureType.BirthDayRatio:
                case FeatureType.ExpressSucceedRatio:
                case FeatureType.CutTreeCpConsume:
                case FeatureType.QuarryStoneCpConsume:
                case FeatureType.AttackCpConsume:
                case FeatureType.MonsterDrop:
                case FeatureType.CutTreeDrop:
                case FeatureType.QuarryStoneDrop:
                case FeatureType.CutTreeExtraDrop:
                case FeatureType.QuarryStoneExtraDrop:
                case FeatureType.PkSucceedDrop:
                case FeatureType.FishingWire:
                case FeatureType.EatFood:
                case FeatureType.EatBuffTime:
                case FeatureType.DatingInitForce:
                case FeatureType.DatingMood:
                case FeatureType.PkAttr:
                case FeatureType.PlayWithNpcByCompanion:
                case FeatureType.OrderRewardMoney:
                case FeatureType.OrderRewardReputation:
                case FeatureType.UpgradeBuildingMoney:
                case FeatureType.UpgradeBuildingMaterial:
                case FeatureType.MenuPrice:
                    return new ModifierGroupRatioPlusValue(type);
                case FeatureType.StorePrice:
                case FeatureType.ProductPrice:
                    return new ModifierGroupIdRatioPlusValue(type);
                case FeatureType.GomokuReward:
                    return new ModifierGroupId(type);
                case FeatureType.WeeklyMail:
                    return new ModifierGroupIdProbability(type);
                default:
                    Debug.LogError("not implementd:" + type);
                    return null;
            }
        }

        /// <summary>
        /// Example: "Attack_(+)5" gives Attack and the param "(+)5". "Attack_0.1_0.2" keeps
        /// "0.1_0.2" whole, because only the first segment and its underscore are removed. Empty
        /// text, text with no underscore and text that starts with an underscore all return
        /// FeatureType.Max with an empty param. A first segment that is not a FeatureType name
        /// makes Enum.Parse throw, and that exception is not caught here.
        /// </summary>
        public static FeatureType GetType(string text, out string param)
        {
            param = string.Empty;
            if (string.IsNullOrEmpty(text))
                return FeatureType.Max;
            string[] strAry = text.Split('_');
            if (strAry == null || strAry.Length < 2)
            {
                return FeatureType.Max;
            }
            if (string.IsNullOrEmpty(strAry[0]))
                return FeatureType.Max;
            FeatureType type = (FeatureType)Enum.Parse(typeof(FeatureType), strAry[0]);
            param = text.Remove(0, strAry[0].Length + 1);
            return type;
        }

        /// <summary>
        /// Percent, Int and Float choose how a plus-value modifier formats its number. Unlisted
        /// types fall back to Float.
        /// </summary>
        public static ValueShowType GetValueShowType(FeatureType type)
        {
            switch (type)
            {
                case FeatureType.BirthDayRatio:
                case FeatureType.ExpressSucceedRatio:
                case FeatureType.Critical:
                case FeatureType.AntiCritical:
                    return ValueShowType.Percent;

                case FeatureType.AttackCpConsume:
                case FeatureType.RollVpConsume:
                case FeatureType.FastRunVpConsume:
                case FeatureType.DatingInitForce:
                case FeatureType.PlayWithNpcByCompanion:
                    return ValueShowType.Int;

                case FeatureType.CutTreeCpConsume:
                case FeatureType.QuarryStoneCpConsume:
                    return ValueShowType.Float;

                default:
                    return ValueShowType.Float;
            }
        }

        /// <summary>
        /// Example: "Attack_0.1_0.2" yields ["0.1", "0.2"]. When GetType returns Max, the empty
        /// param yields a single empty string.
        /// </summary>
        public static string[] GetValueAry(string typeValue)
        {
            string param;
            FeatureType type = GetType(typeValue, out param);
            return param.Split('_');
        }

        /// <summary>
        /// Removes each marker wherever it appears in the string, not only as a prefix.
        /// </summary>
        private static string GetGeneralValueFromFeatureValue(string valueStr)
        {
            valueStr = valueStr.Replace("(i)", string.Empty);
            valueStr = valueStr.Replace("(c)", string.Empty);
            valueStr = valueStr.Replace("(+)", string.Empty);
            valueStr = valueStr.Replace("(+i)", string.Empty);
            return valueStr;
        }

        /// <summary>
        /// Returns the stripped text without parsing it; GetFloat below does exactly the same.
        /// </summary>
        public static string GetInt(string valueStr)
        {
            valueStr = GetGeneralValueFromFeatureValue(valueStr);
            return valueStr;
        }

        public static string GetFloat(string valueStr)
        {
            valueStr = GetGeneralValueFromFeatureValue(valueStr);
            return valueStr;
        }

        /// <summary>
        /// Parses with the invariant culture and scales by 100, so both "0.5" and "(c)0.5" become
        /// "50%". Any parse failure returns "???".
        /// </summary>
        public static string GetPercent(string valueStr)
        {
            try
            {
                valueStr = GetGeneralValueFromFeatureValue(valueStr);
                return float.Parse(valueStr, System.Globalization.CultureInfo.InvariantCulture) * 100f + "%";
            }
            catch (System.Exception)
            {
                return "???";
            }
        }

        /// <summary>
        /// Unlike GetPercent, this only looks at a leading marker. "(+i)5" and "(+)5" both return
        /// the text "5", and a bare "0.5" is read as a ratio and returns "50%". Anything else, such
        /// as "(c)0.5", fails to parse and returns "???".
        /// </summary>
        public static string GetApplyValue(string valueStr)
        {
            try
            {
                if (valueStr.StartsWith("(+i)"))
                {
                    valueStr = valueStr.Replace("(+i)", string.Empty);
                    return valueStr;
                }
                else if (valueStr.StartsWith("(+)"))
                {
                    valueStr = valueStr.Replace("(+)", string.Empty);
                    return valueStr;
                }
                else
                {
                    return float.Parse(valueStr, System.Globalization.CultureInfo.InvariantCulture) * 100f + "%";
                }
            }
            catch (System.Exception)
            {
                return "???";
            }
        }

        /// <summary>
        /// Example: "(+)3.5" returns 3.5. Without a leading "(+)", or when parsing fails, it logs
        /// the string and returns -1.
        /// </summary>
        public static float GetParamStrAddFixedValue(string valueStr)
        {
            try
            {
                if (valueStr.StartsWith("(+)"))
                {
                    valueStr = valueStr.Replace("(+)", string.Empty);
                    return float.Parse(valueStr, System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    Debug.LogError("Data format error!" + valueStr);
                    return -1f;
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogError(ex);
                Debug.LogError("Data format error!" + valueStr);
                return -1f;
            }
        }

        /// <summary>
        /// Inverse of GetParamStrAddFixedValue: 3.5 becomes "(+)3.5". The invariant culture keeps
        /// the decimal point intact on the round trip.
        /// </summary>
        public static string CreateAddParamFromFixedValue(float addValue)
        {
            return "(+)" + addValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
