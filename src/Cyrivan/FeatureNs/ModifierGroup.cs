/*
 * Each ModifierGroup collects the modifiers for one FeatureType and folds them into a single
 * result on request. AddModifier(type, param, multiple) parses a feature string through the
 * subclass's ParseParams, sets the modifier's multiple, stamps it with an id from the shared
 * ModifierGroupFactory.idGenerator and stores it. It returns -1 when parsing fails. Callers then
 * read the combined effect through whichever Apply method the subclass overrides: ApplyFloat for
 * stat groups, ApplyIdList for id lists and ApplyDoubleIntList for NPC picks. The methods a
 * subclass does not override return default, 0 or an empty list.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Cyrivan.FeatureNs
{
    public abstract class ModifierGroup
    {
        public FeatureType type;

        /// <summary>
        /// Returns null when the string is not a form this group accepts, and AddModifier treats
        /// that null as a failure.
        /// </summary>
        public abstract Modifier ParseParams(FeatureType type, string values);

        /// <summary>
        /// Shared by every Apply override. Neither AddModifier checks for duplicates, so the same
        /// modifier can be stored twice.
        /// </summary>
        protected List<Modifier> modifierList = new List<Modifier>();

        public ModifierGroup(FeatureType type)
        {
            this.type = type;
        }

        public virtual T Apply<T>(params System.Object[] value)
        {
            return default(T);
        }

        public virtual float ApplyFloat(params System.Object[] value)
        {
            return 0f;
        }

        public virtual List<int> ApplyIdList(params System.Object[] value)
        {
            return new List<int>();
        }

        public virtual List<DoubleInt> ApplyDoubleIntList(params System.Object[] value)
        {
            return new List<DoubleInt>();
        }

        public void AddModifier(Modifier value)
        {
            modifierList.Add(value);
        }

        public void RemoveModifier(Modifier value)
        {
            modifierList.Remove(value);
        }

        /// <summary>
        /// List.Find returns null when no stored modifier has this instanceId.
        /// </summary>
        public Modifier FindModifier(int instanceId)
        {
            return modifierList.Find(it => it.instanceId == instanceId);
        }

        public int AddModifier(FeatureType type, string param, int multiple)
        {
            Modifier modifier = ParseParams(type, param);
            if (modifier == null)
            {
				Debug.LogError("Not Acceptable Param: " + type.ToString() + "_" + param);
                // -1 equals ModifierGroupFactory.InvalideId, which AbilityItem.InitPoint checks
                // before it keeps an id.
                return -1;
            }

            modifier.SetMultiple(multiple);
            // The counter is static on ModifierGroupFactory, so ids keep rising across all groups
            // rather than per group.
            modifier.instanceId = ModifierGroupFactory.idGenerator++;
            modifierList.Add(modifier);

            return modifier.instanceId;
        }
    }

    public class ModifierGroupRatioPlusValue : ModifierGroup
    {
        public ModifierGroupRatioPlusValue(FeatureType type)
            : base(type)
        {

        }

        /// <summary>
        /// value[0] must be a boxed float, because a boxed int fails the cast. The ratio sums the
        /// influences of ModifierRatio and ModifierProbabilityRatio, and the plus part sums the two
        /// plus-value kinds; the result is base * ratio + plus. Example: base 100 with ratios 0.1
        /// and 0.2 and one plus of 5 gives 100 * 0.3 + 5 = 35. An empty list returns 0. Probability
        /// modifiers roll on every call, so repeated calls can differ.
        /// </summary>
        public override float ApplyFloat(params System.Object[] value)
        {
            float in0 = (float)value[0];
            float result = 0f;
            if (modifierList.Count > 0)
            {
                float ratio = 0f;
                foreach (Modifier it in modifierList)
                {
                    ModifierRatio md = it as ModifierRatio;
                    if (md != null)
                        ratio += md.GetInfluenceValue();
                }
                foreach (Modifier it in modifierList)
                {
                    ModifierProbabilityRatio md = it as ModifierProbabilityRatio;
                    if (md != null)
                        ratio += md.GetInfluenceValue();
                }
                float plus = 0f;
                foreach (Modifier it in modifierList)
                {
                    ModifierPlusValue md = it as ModifierPlusValue;
                    if (md != null)
                        plus += md.GetInfluenceValue();
                }
                foreach (Modifier it in modifierList)
                {
                    ModifierProbabilityPlusValue md = it as ModifierProbabilityPlusValue;
                    if (md != null)
                        plus += md.GetInfluenceValue();
                }
                result = in0 * ratio + plus;
            }
            return result;
        }

        /// <summary>
        /// A "(c)" marker yields a probability modifier and is checked first. Without it, "(i)" is
        /// rejected and everything else becomes a plain ratio or plus modifier. A "(+)" or "(+i)"
        /// marker picks the plus kind, but only "(+)" is removed from the string handed on. Only
        /// the plain plus-value creator receives a display type from GetValueShowType.
        /// </summary>
        public override Modifier ParseParams(FeatureType type, string values)
        {
            Modifier modifier = null;
            if (values.Contains("(c)"))
            {
                values = values.Replace("(c)", string.Empty);
                if (values.Contains("(+)") || values.Contains("(+i)"))
                {
                    values = values.Replace("(+)", string.Empty);
                    modifier = ModifierProbabilityPlusValue.CreateMPPVFromString(values);
                }
                else
                {
                    modifier = ModifierProbabilityRatio.CreateMPRFromString(values);
                }
            }
            else if (values.Contains("(i)"))
            {
				// Returning null here makes AddModifier log the param and return -1.
				return null;
            }
            else
            {
                if (values.Contains("(+)") || values.Contains("(+i)"))
                {
                    values = values.Replace("(+)", string.Empty);
                    modifier = ModifierPlusValue.CreateMPVFromString(values, ModifierGroupFactory.GetValueShowType(type));
                }
                else
                {
                    modifier = ModifierRatio.CreateMRFromString(values);
                }
            }
            return modifier;
        }
    }

    public class ModifierGroupIdRatioPlusValue : ModifierGroup
    {

        public ModifierGroupIdRatioPlusValue(FeatureType type)
            : base(type)
        {
        }

        /// <summary>
        /// value[0] is the boxed int id to match and value[1] is the boxed float base. Only
        /// ModifierIdRatio and ModifierIdPlusValue entries whose Id equals that id are counted. For
        /// a modifier with several ids, each Id read goes through MathUtils.RandomWeightPickOne.
        /// Example: id 7 with base 50, a ratio of 0.2 on id 7 and a plus of 3 on id 7 gives 50 *
        /// 0.2 + 3 = 13.
        /// </summary>
        public override float ApplyFloat(params System.Object[] value)
        {
            int in0 = (int)value[0];
            float in1 = (float)value[1];
            float result = 0f;
            if (modifierList.Count > 0)
            {
                float ratio = 0f;
                foreach (Modifier it in modifierList)
                {
                    ModifierIdRatio md = it as ModifierIdRatio;
                    if (md != null)
                        if (md.Id == in0)
                            ratio += md.GetInfluenceValue();
                }
                float plus = 0f;
                foreach (Modifier it in modifierList)
                {
                    ModifierIdPlusValue md = it as ModifierIdPlusValue;
                    if (md != null)
                        if (md.Id == in0)
                            plus += md.GetInfluenceValue();
                }
                result = in1 * ratio + plus;
            }
            return result;
        }

        /// <summary>
        /// Only strings carrying "(i)" are accepted; anything else returns null. The same
        /// "(+)"/"(+i)" test as in the stat group chooses between the plus kind and the ratio kind.
        /// </summary>
        public override Modifier ParseParams(FeatureType type, string values)
        {
            Modifier modifier = null;
            if (values.Contains("(i)"))
            {
                values = values.Replace("(i)", string.Empty);
                if (values.Contains("(+)") || values.Contains("(+i)"))
                {
                    values = values.Replace("(+)", string.Empty);
                    modifier = ModifierIdPlusValue.CreateMODIFromString(values);
                }
                else
                {
                    modifier = ModifierIdRatio.CreateMIRFromString(values);
                }
            }
            return modifier;
        }
    }

    public class ModifierGroupId : ModifierGroup
    {
        public ModifierGroupId(FeatureType type)
            : base(type)
        {
        }

        /// <summary>
        /// Concatenates GetAllIdValue from every ModifierId in insertion order and keeps repeated
        /// ids. An empty group gives an empty list.
        /// </summary>
        public override List<int> ApplyIdList(params System.Object[] value)
        {
            List<int> idList = new List<int>();
            if (modifierList.Count > 0)
            {
                foreach (Modifier it in modifierList)
                {
                    ModifierId md = it as ModifierId;
                    if (md != null)
                        idList.AddRange(md.GetAllIdValue());
                }
            }
            return idList;
        }

        public override Modifier ParseParams(FeatureType type, string values)
        {
            return ModifierId.CreateMIFromString(values);
        }
    }

    public class ModifierGroupIdProbability : ModifierGroup
    {
        public ModifierGroupIdProbability(FeatureType type)
            : base(type)
        {
        }

        /// <summary>
        /// value[0] is a List&lt;int&gt; of NPC ids to skip. A modifier adds (NpcId, Id) only when
        /// its NPC is not in that list and its CanExecute roll succeeds. The skip test runs first,
        /// so a skipped NPC never rolls.
        /// </summary>
        public override List<DoubleInt> ApplyDoubleIntList(params System.Object[] value)
        {
            List<int> length = (List<int>)value[0];
            List<DoubleInt> idList = new List<DoubleInt>();
            if (modifierList.Count > 0)
            {
                foreach (Modifier it in modifierList)
                {
                    ModifierNpcIdWeightProbability md = it as ModifierNpcIdWeightProbability;
                    if (md != null && !length.Contains(md.NpcId) && md.CanExecute())
                        idList.Add(new DoubleInt(md.NpcId, md.Id));
                }
            }
            return idList;
        }

        /// <summary>
        /// Requires "(i)". The rest of the string goes to CreateMNIWPFromString, which needs three
        /// parts.
        /// </summary>
        public override Modifier ParseParams(FeatureType type, string values)
        {
            Modifier modifier = null;
            if (values.Contains("(i)"))
            {
                values = values.Replace("(i)", string.Empty);
                modifier = ModifierNpcIdWeightProbability.CreateMNIWPFromString(values);
            }
            return modifier;
        }
    }
}
