/*
 * Immediate action that applies the "set" functor to the player's bag money, using the integer
 * "money" parameter as the operand.
 */
using MiraFen;
using Cyrivan;
using Cyrivan.ModuleNs;

namespace RensaTia
{
    public class SetPlayerMoney : ActionImmediate
    {
        public SetPlayerMoney()
        {
        }

        protected override bool Exec()
        {
            Functor functor = this.mFactory.GetFunctor(mInfo, "set");
            VarRef varRef = Util.GetVarRefOrValue(mInfo, "money", VarValue.EType.Int, mTrigger);
            // The functor receives a Variable made from the current money.
            functor.Set(new Variable(Module<Player>.Self.bag.Money), varRef.Var);
            functor.Do();
            // Writing the functor's target back into the bag is the step that changes the player's
            // money.
            Module<Player>.Self.bag.Money = (int)functor.Target.Value;

            return true;
        }
    }
}
