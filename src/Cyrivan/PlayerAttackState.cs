using System;

namespace Cyrivan
{
    /// <summary>
    /// Whether the player is fighting: entered when the actor enters battle (each entry keeps it
    /// for KeepTime more seconds), left when the actor leaves battle or when that time runs out.
    /// Listeners hear each change once.
    /// </summary>
    public class PlayerAttackState
    {
        public class EventArg
        {
            public bool enter;
        }

        const float KeepTime = 5f;

        public event Action<EventArg> eventor;

        TimeCd keep = new TimeCd(KeepTime);
        bool entered;

        public bool InAttack
        {
            get { return entered; }
        }

        public void Init()
        {
            entered = false;
            keep.Reset(0f);
        }

        public void Enter()
        {
            keep.Reset();
            if (entered)
            {
                return;
            }

            entered = true;
            Raise(true);
        }

        public void Exit()
        {
            if (!entered)
            {
                return;
            }

            entered = false;
            Raise(false);
        }

        public void Update(float deltaTime)
        {
            if (!entered)
            {
                return;
            }

            keep.Update(deltaTime);
            if (keep.IsTimeOut())
            {
                Exit();
            }
        }

        void Raise(bool enter)
        {
            if (eventor != null)
            {
                eventor(new EventArg { enter = enter });
            }
        }
    }
}
