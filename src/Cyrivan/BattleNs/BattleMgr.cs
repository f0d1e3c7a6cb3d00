using System;
using System.Collections.Generic;
using Cyrivan.ActorNs;
using Cyrivan.AudioNs;
using Cyrivan.ModuleNs;

namespace Cyrivan.BattleNs
{
    /// <summary>
    /// Told as a battle starts (enter) and ends.
    /// </summary>
    public class EventArg
    {
        public bool enter;
    }

    /// <summary>
    /// The fights going on: who has hit whom and how much (threat). A battle starts with the
    /// first fight and ends when none is left; with battle music on, the battle theme plays over
    /// the scene's music meanwhile.
    /// </summary>
    public class BattleMgr : Singleton<BattleMgr>
    {
        public class Item
        {
            public Actor attacker;
            public Actor sufferer;
            public int threat;
        }

        const int BattleMusicId = 2;

        private List<Item> items = new List<Item>();

        private bool musicOn;

        public event Action<EventArg> Eventor;

        public bool EnableBattleMusic { get; set; }

        public BattleMgr()
        {
            EnableBattleMusic = true;
        }

        public bool InBattle
        {
            get { return items.Count > 0; }
        }

        public void Add(Actor attacker, Actor sufferer, int threat)
        {
            if (attacker == null || sufferer == null || attacker == sufferer)
            {
                return;
            }
            Item item = items.Find(i => i.attacker == attacker && i.sufferer == sufferer);
            if (item != null)
            {
                item.threat += threat;
                return;
            }
            items.Add(new Item { attacker = attacker, sufferer = sufferer, threat = threat });
            if (items.Count == 1)
            {
                Changed(true);
            }
        }

        public void Foreach(Action<Item> action)
        {
            foreach (Item item in items.ToArray())
            {
                action(item);
            }
        }

        /// <summary>
        /// Drops the fights the actor started.
        /// </summary>
        public void RemoveAllSelfThreat(Actor actor)
        {
            Remove(i => i.attacker == actor);
        }

        /// <summary>
        /// Drops the fights against the actor.
        /// </summary>
        public void RemoveAllOtherThreat(Actor actor)
        {
            Remove(i => i.sufferer == actor);
        }

        public void Clear()
        {
            Remove(i => true);
        }

        public void Exit()
        {
            Clear();
        }

        void Remove(Predicate<Item> match)
        {
            if (items.RemoveAll(match) > 0 && items.Count == 0)
            {
                Changed(false);
            }
        }

        void Changed(bool enter)
        {
            if (enter && EnableBattleMusic)
            {
                Module<AudioModule>.Self.PlayPrecedenceBGM(BattleMusicId);
                musicOn = true;
            }
            else if (!enter && musicOn)
            {
                Module<AudioModule>.Self.StopPrecedenceBGM();
                musicOn = false;
            }
            if (Eventor != null)
            {
                Eventor(new EventArg { enter = enter });
            }
        }
    }
}
