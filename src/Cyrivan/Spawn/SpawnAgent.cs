/*
 * Distance-driven spawn records keep a world object's pose and create its scene object only while
 * the player is near. SpawnAgent holds the fixed spawn pose and empty virtual Update, Spawn and
 * Destroy hooks, which PlantAgent and ActorAgent fill in. An owner calls Update on each agent
 * every frame. Update compares the squared distance to the player against two radii to decide
 * whether to call Spawn or Destroy. PlantAgent also expires after a game-time span and hands out
 * its drops once, while ActorAgent follows its live actor and reports its death.
 */
using UnityEngine;
using System.Collections.Generic;
using Cyrivan.SpawnNs;
using Fenbemex;
using Cyrivan.ActorNs;
using Cyrivan.IndicatorNs;
using Cyrivan.ModuleNs;
namespace Cyrivan.Spawn
{
    public class SpawnAgent
    {
        private Vector3 _spawnPos;
        private Vector3 _spawnRot;

        public SpawnAgent(Vector3 pos, Vector3 rot)
        {
            _spawnPos = pos;
            _spawnRot = rot;
        }
        public Vector3 spawnPos
        {
            get { return _spawnPos; }
        }
        public Vector3 spawnRot
        {
            get { return _spawnRot; }
        }

        public virtual void Update()
        {

        }
        
        public virtual void Spawn()
        {

        }

        public virtual void Destroy()
        {

        }
    }

    public class PlantAgent : SpawnAgent
    {
        /// <summary>
        /// Plants spawn within 128 units but are destroyed only past 200, so a player standing
        /// between the two radii neither respawns nor removes the plant every frame.
        /// </summary>
        private const float DistanceSpawn = 128;
        private const float DistanceDestroy = 200;
        private const float DistancePick = 0.5f;

        private int _tmpltId;
        private bool _death;
        private SpawnInfoDropItem _item;
        private PlantInteraction _plant;
        private Fenbemex.GameDateTime _startTimer;
        private Fenbemex.GameTimeSpan _span;
        private Transform _parent;

        /// <summary>
        /// Looks up the drop info by template id and starts the lifetime clock at the current game
        /// time. _item.time is read as days with a fraction. Whole days, then the fraction scaled
        /// to hours, then the leftover hour fraction scaled to minutes, are passed in that order to
        /// GameTimeSpan. With 24 hours per day and 60 minutes per hour, time 1.25 gives d=1, h=6.0,
        /// m=6, s=0.
        /// </summary>
        public PlantAgent(Vector3 pos, Vector3 rot, int tmpltId, Transform parent = null)
            : base(pos, rot)
        {
            _tmpltId = tmpltId;
            _item = SpawnModule.GetPlantInfo(_tmpltId);
            _parent = parent;
            _startTimer = Module<TimeManager>.Self.DateTime;
            int d = Mathf.FloorToInt(_item.time);
            float h = (_item.time - d) * GameDateStandard.Instance.HourPerDay;
            int m = Mathf.FloorToInt(h);
            int s = Mathf.FloorToInt((h - m) * GameDateStandard.Instance.MinutePerHour);
            _span = new GameTimeSpan(d, m, s, 0);
        }

        public void Dispose()
        {
        }

        //need delete
        public bool NeedDelete()
        {
            // True once the plant has been killed or picked, or once the game time since
            // construction exceeds the lifetime span; Update does nothing from then on.
            return _death || Module<TimeManager>.Self.DateTime - _startTimer > _span;
        }

        public void Kill()
        {
            // The flag is set before the scene object is removed, so NeedDelete reports the plant
            // and Fetch returns nothing afterwards.
            _death = true;
            Destroy();
        }

        public void Hide(bool value)
        {
            if (_plant != null)
            {
                _plant.gameObject.SetActive(!value);
            }
        }

        /// <summary>
        /// Only the first call returns the drop list for the plant's item and kills the plant;
        /// every later call returns null.
        /// </summary>
        public ItemSystem.ItemObject[] Fetch()
        {
            ItemSystem.ItemObject[] items = null;
            if (!_death)
            {
                //drop items
                items = Module<ItemDropNs.ItemDropManager>.Self.GetDropItemList(_item.itemId);
                Kill();
            }

            return items;
        }
        
        public override void Spawn()
        {
            if (_item != null && _plant == null)
            {
                // If the prefab at the drop path is missing, the error is logged and no object is
                // made, so the next in-range Update tries again.
                GameObject res = Resources.Load<GameObject>(_item.dropModelPath);
                if (res == null)
                {
                    Debug.LogError(_item.dropModelPath + " not exist");
                    return;
                }
                GameObject go = GameObject.Instantiate(res);
                _plant = go.AddComponent<PlantInteraction>();
                _plant.transform.parent = _parent;
                _plant.transform.position = spawnPos;
                _plant.transform.rotation = Quaternion.Euler(spawnRot);
                // The drop callback sets the death flag, so picking the plant through its
                // interaction component also ends this agent.
                _plant.AddDrop(_item.itemId, () => { _death = true; });
            }
        }

        public float GetPickRadius()
        {
            // A plant whose object name contains this marker gets a pick radius of 2 instead of
            // the default 0.5.
            if (_plant != null && _plant.name.Contains("AutoPK"))
            {
                return 2;
            }
            

            return DistancePick;
        }

        public override void Update()
        {
            if (Module<Player>.Self.actor == null || NeedDelete())
            {
                return;
            }

            float sqrDist = Util.SqrMagnitude(spawnPos - Module<Player>.Self.GamePos, true);
            if (_plant == null && sqrDist <= DistanceSpawn * DistanceSpawn)
            {
                Spawn();
            }

            if (_plant != null && sqrDist >= DistanceDestroy * DistanceDestroy)
            {
                Destroy();
            }
        }

        public override void Destroy()
        {
            if (_plant != null)
            {
                GameObject.Destroy(_plant.gameObject);
            }
        }
    }
    public class ActorAgent : SpawnAgent
    {
        private const float DistanceSpawn = 128;
        private const float DistanceDestroy = 150;

        private int _tmpltId;
        private Actor _actor;
        /// <summary>
        /// These track the actor's last known pose, separate from the base spawn pose. After a
        /// distance despawn, the actor respawns where it was last seen rather than at its original
        /// spawn point.
        /// </summary>
        private Vector3 _pos;
        private Vector3 _rot;
        private bool _death;

        private System.Action _deathAction;

        public ActorAgent(Vector3 pos, Vector3 rot, int tmpltId, System.Action deathAction = null)
            : base(pos,rot)
        {
            _pos = pos;
            _rot = rot;
            _tmpltId = tmpltId;
            _deathAction = deathAction;
        }

        public int tmpltId
        {
            get { return _tmpltId; }
        }
        public bool death
        {
            get { return _death; }
        }
        public Vector3 pos
        {
            get { return _pos; }
        }
        public Vector3 rot
        {
            get { return _rot; }
        }
        
        public override void Spawn()
        {
            if (_actor == null)
            {
                // Creates the actor under a fresh id and registers it with the indicator manager.
                // It is placed at the tracked pose and given its template's faction.
                _actor = Module<ActorMgr>.Self.CreateActor(Module<Ccc.Story>.Self.FetchActorId(), _tmpltId);
                Module<IndicatorMgr>.Self.Add(_actor);
                _actor.gamePos = _pos;
                _actor.gameRot = Quaternion.Euler(_rot);
                _actor.factionId = SpawnModule.GetFactionId(_tmpltId);
            }
        }

        public override void Update()
        {
            if (Module<Player>.Self.actor == null)
            {
                return;
            }

            if (_death != true)
            {
                if (_actor != null)
                {
                    _pos = _actor.gamePos;
                    _rot = _actor.gameRot.eulerAngles;
                    // Death is handled once: the callback fires and removal is handed to
                    // DelayDestroyActor, and after that Update skips this agent entirely.
                    _death = !_actor.alive;
                    if (_death)
                    {
                        if (_deathAction != null)
                        {
                            _deathAction();
                        }
                        _actor.gameObject.AddComponent<DelayDestroyActor>().SetDelayTime(_actor);
                    }
                }

                float sqrDist = Util.SqrMagnitude(_pos - Module<Player>.Self.GamePos, true);
                if (_actor == null && sqrDist <= DistanceSpawn * DistanceSpawn)
                {
                    Spawn();
                }

                if (_actor != null && sqrDist >= DistanceDestroy * DistanceDestroy)
                {
                    Destroy();
                }
            }
        }

        public override void Destroy()
        {
            if (_actor != null)
            {
                if (Module<ActorMgr>.Self != null)
                {
                    Module<IndicatorMgr>.Self.Remove(_actor);
                    Module<ActorMgr>.Self.Destroy(_actor);
                }
            }
        }

        /// <summary>
        /// Returns false while the actor is in battle or within 32 units of the player; with no
        /// actor it returns true.
        /// </summary>
        public bool CanDestroy()
        {           
            if(_actor != null && _actor.InBattle)
            {
                return false;
            }

            Actor player = Module<Player>.Self.actor;
		    if(_actor != null && player != null && Vector3.Distance(_actor.gamePos,player.gamePos) < 32.0f)
            {
                return false;
            }
            
            return true;
        }
    }
}
