/*
 * Keeps a population of animal agents inside a cube volume, using only templates whose season and
 * time-of-day masks match the current game phase. OnEnable parses the template list and starts two
 * coroutines. The spawn coroutine adds ActorAgents at random positions until maxCount matching
 * agents exist. The cleanup coroutine drops dead agents and removes out-of-phase ones. Update
 * forwards to each agent, which creates and removes its actor by player distance. Spawning
 * restarts at two fixed hours, and disabling or destroying the box destroys all agents.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Cyrivan.ScenarioInfo;
using Fenbemex;
using Cyrivan.ActorNs;
using Cyrivan.SpawnNs;
using Cyrivan.IndicatorNs;
using Cyrivan.SceneEntityNs;
using Cyrivan.ModuleNs;
using ItemAsset;

namespace Cyrivan.Spawn
{
    public class SpawnBox_Animal : PMCube
    {
        //const
        const float InitSpawnTime = 0.1f;
        /// <summary>
        /// Delays in seconds between spawn attempts; GetInterval picks one from how many matching
        /// agents exist.
        /// </summary>
        const float MinTimeLv1 = 3;
        const float MaxTimeLv1 = 5;
        const float MinTimeLv2 = 3;
        const float MaxTimeLv2 = 5;
        const float EndSpawnTime = 60;
        
        private bool _init;
        [SerializeField]
        private int[] _animals;
        public int minCount;
        public int maxCount;
        public string animalString;
                
        private int _actorCount;
        private List<int> _animalUse;
        [SerializeField]
        private List<ActorAgent> _agents;
        private int _day;
        private Coroutine _spawnRoutine;
        
        #region CubeFuncs
        void OnEnable()
        {
            // animalString is a comma-separated list of template ids. A null parse result becomes
            // an empty array so later loops still run.
            _animals = TextHelper.ParseIntArray(animalString, ',');
            if(_animals == null)
            {
                _animals = new int[0];
            }
            _animalUse = new List<int>();
            _agents = new List<ActorAgent>();
            Startup();
            StartCoroutine(DestroyAnimal());
            if (Module<TimeManager>.Self != null)
            {
                // This handler fires every hour and filters for the two restart hours; OnDisable
                // and OnDestroy both unsubscribe it.
                Module<TimeManager>.Self.HourChangedEvent += OnDayChanged;
            }
            _init = false;
        }

        public void Update()
        {
            for (int i = 0; i < _agents.Count; i++)
            {
                _agents[i].Update();
            }
        }

        void OnDisable()
        {
            if (Module<TimeManager>.Self != null)
            {
                Module<TimeManager>.Self.HourChangedEvent -= OnDayChanged;
            }
            for (int i = 0; i < _agents.Count; i++)
            {
                _agents[i].Destroy();
            }
            _agents.Clear();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            if (Module<TimeManager>.Self != null)
            {
                Module<TimeManager>.Self.HourChangedEvent -= OnDayChanged;
            }
            for (int i = 0; i < _agents.Count; i++)
            {
                _agents[i].Destroy();
            }
            _agents.Clear();
        }
        #endregion

        #region Private Functions
        private int GetActorCount()
        {
            int num = 0;
            for (int i = 0; i < _agents.Count; i++)
            {
                if (Match(_agents[i].tmpltId))
                {
                    num++;
                }
            }
            return num;
        }

        /// <summary>
        /// Restarts the spawn coroutine at hours 1 and 15. The restart recounts matching agents, so
        /// a thinned population is refilled up to maxCount.
        /// </summary>
        private void OnDayChanged()
        {
            int night = 1;
            int day = 15;

            int hour = Module<TimeManager>.Self.Hour;
            if (hour == night || hour == day)
            {
                Startup();
            }           
        }

        /// <summary>
        /// Until the count first reaches minCount, attempts run 0.1 seconds apart. After that _init
        /// stays true, and the gap is a random 3 to 5 seconds below maxCount and 60 seconds
        /// otherwise. With minCount 3 and every attempt succeeding, the first three agents arrive
        /// 0.1 seconds apart.
        /// </summary>
        private float GetInterval()
        {
            if (!_init)
            {
                _init = _actorCount >= minCount;
            }
            if (!_init)
            {
                return InitSpawnTime;
            }
            if (_actorCount < minCount)
            {
                return Random.Range(MinTimeLv1, MaxTimeLv1);
            }
            if (_actorCount < maxCount)
            {
                return Random.Range(MinTimeLv2, MaxTimeLv2);
            }
            return EndSpawnTime;
        }

        private void FiterUsed()
        {
            _animalUse.Clear();
            for (int i = 0; i < _animals.Length; i++)
            {
                if (Match(_animals[i]))
                {
                    _animalUse.Add(_animals[i]);
                }
            }
        }

        /// <summary>
        /// Any running spawn coroutine is stopped first, so only one spawn loop runs at a time.
        /// </summary>
        private void Startup()
        {
            if (enabled)
            {
                if (_spawnRoutine != null)
                {
                    StopCoroutine(_spawnRoutine);
                }
                _spawnRoutine = StartCoroutine(SpawnAnimal());
            }
        }

        private bool Match(int tmpltId)
        {
            // Each phase enum value n becomes bit 1<<n and is tested against the template's mask.
            // Phase 2 gives 4, which matches a mask of 6 (binary 110) but not a mask of 3.
            int seasonPhase = 1 << (int)Module<TimeManager>.Self.SeasonPhase;
            int dayPhase = 1 << (int)Module<TimeManager>.Self.DayPhase;

            int seasonInfo = SpawnModule.GetAnimalSeason(tmpltId);
            int dayInfo = SpawnModule.GetAnimalTime(tmpltId);
            return ((seasonInfo & seasonPhase) != 0) && ((dayInfo & dayPhase) != 0);
        }
        
        private IEnumerator SpawnAnimal()
        {
            // Only agents matching the current phase are counted, so out-of-phase agents still in
            // the list do not block new spawns.
            _actorCount = GetActorCount();
            while (_actorCount < maxCount)
            {
                Vector3 pos = Vector3.zero;
                Vector3 rot = Vector3.zero;

                if (TryGetRandomPos(out pos))
                {
                    FiterUsed();
                    // When no position is found or no template fits the phase, nothing is added,
                    // but the loop still waits and retries.
                    if (_animalUse.Count > 0)
                    {
                        //生成
                        rot = new Vector3(0, Random.Range(0, 360), 0);
                        ActorAgent agent = new ActorAgent(pos, rot, _animalUse[Random.Range(0, _animalUse.Count)]);
                        _agents.Add(agent);

                        _actorCount++;
                    }
                }

                yield return new WaitForSeconds(GetInterval());
            }
        }

        private IEnumerator DestroyAnimal()
        {
            while (true)
            {
                // The loop walks backwards so RemoveAt does not skip the next agent. Dead agents
                // are simply dropped from the list. The break means at most one living
                // out-of-phase agent that CanDestroy allows is destroyed per pass.
                for (int i = _agents.Count - 1; i >= 0; i--)
                {
                    if (_agents[i].death)
                    {
                        _agents.RemoveAt(i);
                    }
                    else if (!Match(_agents[i].tmpltId) && _agents[i].CanDestroy())
                    {
                        _agents[i].Destroy();
                        _agents.RemoveAt(i);
                        break;
                    }
                }
                yield return new WaitForSeconds(Random.Range(3f, 5f));
            }
        }
        #endregion
    }
}
