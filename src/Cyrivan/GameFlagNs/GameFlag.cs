using System;

namespace Cyrivan.GameFlagNs
{
    /// <summary>
    /// The game's state flags (loading, cutscene, pause, game over, movie, flight, invincible).
    /// A flag is on while any holder has added a true key for it; holders remove the same key.
    /// The game is being played (Gaming) while none of loading, cutscene, pause, game over or
    /// movie is on. Eventor tells which flag changed.
    /// </summary>
    public class GameFlag : Singleton<GameFlag>
    {
        private readonly BoolLogic[] flags = new BoolLogic[(int)Flag.Max];

        public event Action<Flag> Eventor;

        public GameFlag()
        {
            for (int i = 0; i < flags.Length; i++)
            {
                flags[i] = new BoolLogicOr();
            }
        }

        public bool Gaming
        {
            get
            {
                return !HasFlag(Flag.Load) && !HasFlag(Flag.CutScene) && !HasFlag(Flag.Pause)
                    && !HasFlag(Flag.GameOver) && !HasFlag(Flag.Movie);
            }
        }

        public bool HasFlag(Flag flag)
        {
            return flags[(int)flag].Result;
        }

        public void Add(Flag flag, BoolLogic.IValue key)
        {
            flags[(int)flag].Add(key);
            Changed(flag);
        }

        public void Remove(Flag flag, BoolLogic.IValue key)
        {
            if (flags[(int)flag].Remove(key))
            {
                Changed(flag);
            }
        }

        private void Changed(Flag flag)
        {
            if (Eventor != null)
            {
                Eventor(flag);
            }
        }
    }
}
