using Cyrivan.FeatureNs;
using Cyrivan.ModuleNs;
using Cyrivan.TipsNs;
using UnityEngine;

namespace Cyrivan.PlayerOperateNs
{
    /// <summary>
    /// What the player's operations (attack, chop, quarry, craft, mini-games...) cost in stamina
    /// and give in experience, one row of the Player_Operate table each. Chopping, quarrying and
    /// attacking cost more or less by the player's features. Stamina costs can be switched off
    /// (a PK duel, the console) and back on.
    /// </summary>
    public class PlayerOperateModule : Module<PlayerOperateModule>
    {
        class OperateData
        {
            [DbReader.DbField("Type", ',')]
            public int type;
            [DbReader.DbField("Stamina", ',')]
            public float stamina;
            [DbReader.DbField("Exp", ',')]
            public int exp;
        }

        // "Not enough stamina."
        const int LackStaminaTextId = 201385;

        float[] stamina = new float[(int)OperateType.Max];
        int[] exp = new int[(int)OperateType.Max];
        bool staminaZero;

        protected override void OnLoad()
        {
            base.OnLoad();
            foreach (OperateData data in DbReader.Read<OperateData>(LocalDb.cur.ReadFullTable("Player_Operate")))
            {
                stamina[data.type] = data.stamina;
                exp[data.type] = data.exp;
            }
        }

        protected override void OnInit()
        {
            base.OnInit();
            staminaZero = false;
        }

        /// <summary>
        /// The stamina one operation of the type costs now.
        /// </summary>
        public float GetStaminaValue(OperateType type)
        {
            if (staminaZero)
            {
                return 0f;
            }

            float value = stamina[(int)type];
            switch (type)
            {
                case OperateType.ChopTree:
                    return value + Module<FeatureModule>.Self.ModifyFloat(FeatureType.CutTreeCpConsume, value);
                case OperateType.Quarrying:
                    return value + Module<FeatureModule>.Self.ModifyFloat(FeatureType.QuarryStoneCpConsume, value);
                case OperateType.Attack:
                    return value + Module<FeatureModule>.Self.ModifyFloat(FeatureType.AttackCpConsume, value);
                default:
                    return value;
            }
        }

        public bool HaveEnoughStamina(OperateType type, int times = 1, float rate = 1f)
        {
            return Module<Player>.Self.Stamina >= GetStaminaValue(type) * times * rate;
        }

        public bool CheckStaminaAndSendTooltip(OperateType type, int times)
        {
            if (HaveEnoughStamina(type, times))
            {
                return true;
            }

            SendLackStaminaTooltip();
            return false;
        }

        public void ConsumeStamina(OperateType type, int times, float rate = 1f)
        {
            float value = GetStaminaValue(type) * times * rate;
            if (value > 0f)
            {
                Module<Player>.Self.ChangeStamina(-value);
            }
        }

        /// <summary>
        /// How many operations of the type the stamina left pays for (int.MaxValue when they cost
        /// nothing).
        /// </summary>
        public int MaxTimeOf(OperateType type)
        {
            float cost = GetStaminaValue(type);
            if (cost <= 0f)
            {
                return int.MaxValue;
            }

            return Mathf.Max(0, Mathf.FloorToInt(Module<Player>.Self.Stamina / cost));
        }

        public void GainExp(OperateType type)
        {
            GainActorExp(type, 1f);
        }

        /// <summary>
        /// The operation's experience times the tool's rate, rounded.
        /// </summary>
        public void GainActorExp(OperateType type, float rate)
        {
            int value = Mathf.RoundToInt(exp[(int)type] * rate);
            if (value > 0)
            {
                Module<Player>.Self.AddExp(value);
            }
        }

        /// <summary>
        /// Changes the bag's money by the amount, a payment given negative (the slot machine's
        /// stakes); false, and nothing paid, when the bag holds less.
        /// </summary>
        public bool ConsumeMoney(int money)
        {
            return Module<Player>.Self.bag.ChangeMoney(money);
        }

        public void SendLackStaminaTooltip()
        {
            Singleton<TipsMgr>.Instance.Send(TextMgr.GetStr(LackStaminaTextId), TipsType.System);
        }

        public void SetStaminaZeroValue()
        {
            staminaZero = true;
        }

        public void ResetStaminaToDefaultValue()
        {
            staminaZero = false;
        }
    }
}
