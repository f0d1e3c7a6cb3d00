/*
 * Feeds actor death and tree-shaking notifications into script events. The death proxy listens to
 * the static kill event on Actor and emits the dead Actor. The death Events cast their first
 * payload value to Actor and match it by instance id, by template id, or by either. WhenNpcDead
 * also stores the dead actor's position in a trigger-scoped variable when it matches. The
 * shake-tree proxy forwards the whole message array, and its Event compares the first value with
 * posId.
 */
using MiraFen;
using Cyrivan.ActorNs;

namespace RensaTia
{
    [EventProxy("WhenActorDead", EventProxy.EMode.Multi)]
    public class WhenActorDeadProxy : EventProxy
    {
        public WhenActorDeadProxy()
        {

        }

        public override bool Subscribe()
        {
            // This is a static event, so the death of every Actor reaches this handler, not just
            // one instance's.
            Actor.staticKillEvent += OnActorDead;
            return true;
        }

        private void OnActorDead(KillEventArg args)
        {
            Emit(args.actor);
        }

        public override void Unsubscribe()
        {
            Actor.staticKillEvent -= OnActorDead;
        }
    }

    [Event("WhenNpcDead", Event.EMode.Multi)]
    public class WhenNpcDead : Event
    {
        private int m_npcID;
        private bool m_isInstanceID;
        private string varName;

        public WhenNpcDead()
        {
        
        }

        public override bool Parse()
        {
            m_npcID = CCType.GetID(mInfo, mTrigger).GetInt();
            m_isInstanceID = Util.GetVarRefOrValue(mInfo, "isInstanceID", VarValue.EType.Bool, mTrigger).GetBool();
            varName = Util.GetVarRefOrValue(mInfo, "varName", VarValue.EType.String, mTrigger).GetString();
            return base.Parse();
        }

        public override bool Filter(params object[] param)
        {
            Actor npc = (Actor)param[0];
            // With isInstanceID set, the instance id is tried first. If that fails, the template
            // id check below still runs, so a template match also passes.
            if (m_isInstanceID && m_npcID == npc.id)
            {
                SavePosition(npc.transform.position);
                return true;
            }
            if (m_npcID == npc.tmpltId)
            {
                SavePosition(npc.transform.position);
                return true;
            }
            return false;
        }

        private void SavePosition(UnityEngine.Vector3 pos)
        {
            // The variable named varName is reused if GetVar finds it; otherwise it is added with
            // trigger scope. Each match overwrites its value, so only the latest death position is
            // kept.
            Variable var = mTrigger.GetVar(varName, true);
            if (var == null)
                var = mTrigger.AddVar(varName, Variable.EScope.Trigger);
            var.Value = new VarValue(pos);
        }
       
    }

    //特殊模板怪物死亡
    [Event("OnMonsterSpecifiedDead")]
    public class OnMonsterSpecifiedDead : Event
    {
        public OnMonsterSpecifiedDead()
        {

        }

        public override bool Filter(params object[] param)
        {
            int id = CCType.GetID(mInfo, mTrigger).GetInt();
            Actor monster = (Actor)param[0] ;
            // Only the instance id is compared, never the template id.
            if (id == monster.id)
                return true;
            return false;
        }
    }

    // 怪物死亡
    [Event("WhenMonsterDead")]
    public class OnMonsterDead : Event
    {
        public OnMonsterDead()
        {

        }

        public override bool Filter(params object[] param)
        {
            int monsterId = Util.GetVarRefOrValue(mInfo, "monsterId", VarValue.EType.Int, mTrigger).GetInt();
            Actor monster = (Actor)param[0];
            // Matching is on template id, so any actor created from that template passes.
            if (monsterId == monster.tmpltId)
                return true;
            return false;
        }
    }

    // 摇树
    [EventProxy("OnShakeTree")]
    public class OnShakeTreeProxy : EventProxy
    {
        public OnShakeTreeProxy()
        {

        }

        public override bool Subscribe()
        {
            Cyrivan.MessageSystem.MessageManager.Instance.Subscribe("ShakeTreeEvent", ShakeTree);
            return true;
        }

        void ShakeTree(object[] param)
        {
            // The message array itself is emitted, so its elements become the Filter's param
            // values directly.
            Emit(param);
        }

        public override void Unsubscribe()
        {
            Cyrivan.MessageSystem.MessageManager.Instance.Unsubscribe("ShakeTreeEvent", ShakeTree);
        }
    }

    // 摇树
    [Event("OnShakeTree")]
    public class OnShakeTree : Event
    {
        public OnShakeTree()
        {

        }

        public override bool Filter(params object[] param)
        {
            int posId = Util.GetVarRefOrValue(mInfo, "posId", VarValue.EType.Int, mTrigger).GetInt();
            return (int)param[0] == posId;
        }
    }
}
