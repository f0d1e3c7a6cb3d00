/*
 * Two immediate actions assign to a named variable of the chosen scope through a functor picked by
 * the set attribute; both return true.
 */
using UnityEngine;

namespace MiraFen
{
    public class ActionSetVar : ActionImmediate
    {
        protected override bool Exec()
        {
            Functor f = mFactory.GetFunctor(mInfo, "set");
            // value may name another variable or be a literal; its variable is the source handed
            // to the functor.
            VarRef value = Util.GetVarRefOrValue(mInfo, "value", VarValue.EType.Var, mTrigger);
            Variable.EScope scope = Util.GetVarScope(mInfo);
            string name = Util.GetString(mInfo, "name");
            Variable var = mTrigger.AddVar(name, scope);
            f.Set(var, value.Var);
            f.Do();
            Debug.Log("设置变量:" + f);
            return true;
        }
    }

    public class ActionSetSwitch : ActionImmediate
    {
        protected override bool Exec()
        {
            Functor f = mFactory.GetFunctor(mInfo, "set");
            bool value = Util.GetBool(mInfo, "value");
            Variable.EScope scope = Util.GetVarScope(mInfo);
            string name = Util.GetString(mInfo, "name");
            Variable var = mTrigger.AddVar(name, scope);
            // Here the source is always a literal bool wrapped in a new Variable.
            f.Set(var, new Variable(value));
            f.Do();
            Debug.Log("execute result:" + f);
            return true;
        }
    }
}
