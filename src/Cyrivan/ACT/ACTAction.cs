using Cyrivan.ActorNs;
using UnityEngine;

namespace Cyrivan.ACT
{
    /// <summary>
    /// One kind of action of an actor, run by its ACTMgr: started with its para, updated each frame
    /// until it reports Success or Failure, ended when done or stopped.
    /// </summary>
    public abstract class ACTAction
    {
        protected Actor actor;

        public ACType type { get; private set; }

        public ACTState state { get; protected set; }

        public void Bind(Actor actor, ACType type)
        {
            this.actor = actor;
            this.type = type;
        }

        /// <summary>
        /// False refuses the action.
        /// </summary>
        public bool Start(ACTPara para)
        {
            state = ACTState.Start;
            if (!OnStart(para))
            {
                state = ACTState.None;
                return false;
            }
            state = ACTState.Running;
            return true;
        }

        /// <summary>
        /// Asked again while it runs: true takes the new para, false refuses it.
        /// </summary>
        public virtual bool Renew(ACTPara para)
        {
            return false;
        }

        public ACTResult Update()
        {
            return OnUpdate();
        }

        /// <summary>
        /// Done (immediately false) or stopped (true).
        /// </summary>
        public void End(bool immediately)
        {
            state = immediately ? ACTState.EndImme : ACTState.End;
            OnEnd();
            state = ACTState.Finish;
        }

        /// <summary>
        /// Past its active part (a jet pack coasting down, an action done).
        /// </summary>
        public bool IsEnd()
        {
            return state >= ACTState.End;
        }

        /// <summary>
        /// Moves the actor through its character controller (as it collides), or straight; an
        /// actor whose motor is off (the console's free move) stays.
        /// </summary>
        protected void Move(Vector3 delta)
        {
            if (actor.motor != null && !actor.motor.enabled)
            {
                return;
            }
            CharacterController cc = actor.GetComponent<CharacterController>();
            if (cc != null && cc.enabled)
            {
                cc.Move(delta);
            }
            else
            {
                actor.gamePos += delta;
            }
        }

        /// <summary>
        /// Turns the actor to face dir on the ground plane, by at most maxDegrees; true once it
        /// faces it.
        /// </summary>
        protected bool Face(Vector3 dir, float maxDegrees)
        {
            dir.y = 0f;
            if (dir.sqrMagnitude < 1e-6f)
            {
                return true;
            }
            Quaternion to = Quaternion.LookRotation(dir);
            actor.gameRot = Quaternion.RotateTowards(actor.gameRot, to, maxDegrees);
            return Quaternion.Angle(actor.gameRot, to) < 1f;
        }

        protected abstract bool OnStart(ACTPara para);

        protected abstract ACTResult OnUpdate();

        protected virtual void OnEnd()
        {
        }
    }
}
