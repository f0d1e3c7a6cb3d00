/*
 * Base for temporary rules, with static helpers that look a rule up by its type and forward calls
 * to it. GetRule maps only GiftResult, to the TempGiftResult singleton. Any other type yields
 * null, which makes EnableSystemRule and ExecTempRule do nothing. The virtual members are empty,
 * so a subclass reacts only to what it overrides.
 */
using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan.Missions
{

    //临时规则基类
    public class TempRuleBase
    {
        /// <summary>
        /// Set by each subclass constructor.
        /// </summary>
        public TempRuleType ruleType;

        public static TempRuleBase GetRule( TempRuleType ruleType )
        {
            switch (ruleType) 
            {
                case TempRuleType.GiftResult:
                    return TempGiftResult.Instance;
            }
            return null;
        }

        public static void EnableSystemRule( TempRuleType ruleType, bool enable )
        {
            TempRuleBase rule = GetRule(ruleType);
            if (rule != null)
            {
                rule.EnableSystemRule( enable );
            }
        }

        /// <summary>
        /// TempGiftResult overrides only Do(int), so this string overload has no effect for it.
        /// </summary>
        public static void ExecTempRule(TempRuleType ruleType, string ruleParam)
        {
            TempRuleBase rule = GetRule(ruleType);
            if (rule != null)
            {
                rule.Do(ruleParam);
            }
        }

        public static void ExecTempRule(TempRuleType ruleType, int ruleParam)
        {
            TempRuleBase rule = GetRule(ruleType);
            if (rule != null)
            {
                rule.Do(ruleParam);
            }
        }

        public virtual void Do(string param){}
		public virtual void Do(int param){}
        public virtual void EnableSystemRule(bool enable) { }
    }

}
