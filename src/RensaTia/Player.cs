/*
 * Exposes changes to the player's bag to scripts. One proxy forwards the item id and signed count
 * from OnBagItemChange. Another forwards a signed amount from OnMoneyChange; both hook the player
 * module's bag. Their Events read changeType: Any accepts every change, Add only positive values
 * and Sub only negative ones.
 */
using MiraFen;
using Cyrivan;
using Cyrivan.ModuleNs;

namespace RensaTia
{
    /// <summary>
    /// 玩家包裹变化
    /// </summary>
    [EventProxyAttribute("Player_PackageChange")]
    public class EPlayerPackageChangeProxy : EventProxy
    {
        public EPlayerPackageChangeProxy()
        {

        }

        public override bool Subscribe()
        {
            Module<Player>.Self.bag.OnBagItemChange += PlayerPackageChangeHandler;
            return true;
        }

        void PlayerPackageChangeHandler(int id, int count)
        {
            Emit(id, count);
        }

        public override void Unsubscribe()
        {
            Module<Player>.Self.bag.OnBagItemChange -= PlayerPackageChangeHandler;
        }
    }

    [EventAttribute("Player_PackageChange")]
    public class EPlayerPackageChange : Event
    {
        public EPlayerPackageChange()
        {

        }

        public override bool Filter(params object[] param)
        {
            int itemId = Util.GetVarRefOrValue(mInfo, "itemId", VarValue.EType.Int, mTrigger).GetInt();
            int changeType = Util.GetVarRefOrValue(mInfo, "changeType", VarValue.EType.Int, mTrigger).GetInt();

            if ((int)param[0] == itemId)
            {
                Debug.Log("<color=red>===========EWhenPlayerPackageChange[Event] itemId:" + (int)param[0] + "===========</color>");
                // For example, an emitted count of -2 fails Add but passes Sub and Any. A
                // changeType matching none of the three falls through to false, and a count of 0
                // passes only under Any.
                if (changeType == (int)EChangeType.Any)
                {
                    return true;
                }
                else if (changeType == (int)EChangeType.Add)
                {
                    return ((int)param[1] > 0);
                }
                else if (changeType == (int)EChangeType.Sub)
                {
                    return ((int)param[1] < 0);
                }
            }

            return false;
        }
    }


    /// <summary>
    /// 玩家金钱变化
    /// </summary>
    [EventProxyAttribute("Player_MoneyChange")]
    public class EPlayerMoneyChangeProxy : EventProxy
    {
        public EPlayerMoneyChangeProxy()
        { 

        }

        public override bool Subscribe()
        {
            Module<Player>.Self.bag.OnMoneyChange += PlayerMoneyChangeHandler;
            return true;
        }

        void PlayerMoneyChangeHandler(int count)
        {
            Emit(count);
        }

        public override void Unsubscribe()
        {
            Module<Player>.Self.bag.OnMoneyChange -= PlayerMoneyChangeHandler;
        }
    }

    [EventAttribute("Player_MoneyChange")]
    public class EPlayerMoneyChange : Event
    {
        public EPlayerMoneyChange()
        {

        }

        public override bool Filter(params object[] param)
        {
            int changeType = Util.GetVarRefOrValue(mInfo, "changeType", VarValue.EType.Int, mTrigger).GetInt();
            // The rules match the package filter without the item check. An amount of 0 passes
            // only under Any.
            if (changeType == (int)EChangeType.Any)
            {
                return true;
            }
            else if (changeType == (int)EChangeType.Add)
            {
                return ((int)param[0] > 0);
            }
            else if (changeType == (int)EChangeType.Sub)
            {
                return ((int)param[0] < 0);
            }
            return false;
        }
    }
}
