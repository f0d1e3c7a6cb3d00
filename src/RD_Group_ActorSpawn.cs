/*
 * Spawns monsters in waves, each wave one randomly chosen group, and uses each group once. Init
 * reports the total monster count to TrialRandomDungeonManager. Spawn creates the first wave
 * immediately and later waves after an effect, a sound and a delay. Each actor's kill event feeds
 * MonsterBeKilledCBMethod. Once a wave is cleared it starts the interval timer that Update counts
 * down, or after the last wave it unregisters the spawner.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Cyrivan;
using Cyrivan.ModuleNs;
using Cyrivan.EffectNs;
using Cyrivan.ActorNs;
using Cyrivan.UISystemNs;
using Cyrivan.DungeonModuleNs;
using Cyrivan.AudioNs;

public class RD_Group_ActorSpawn : GroupSpawner
{
	public float interval;

	/// <summary>
	/// Group count captured on enable; Spawn treats a wave as the first while no group has been
	/// removed since.
	/// </summary>
	private int maxWaveCount; 

	public int spawnEffectId  = 3034;
	public float spawnActorDelay = 0.2f;

	public int spawnSoundId = 505;

	private List<Actor> mCreatedActorList = new List<Actor>();

	/// <summary>
	/// Seconds left before the next wave; a value of zero or less leaves Update idle until a wave
	/// is cleared.
	/// </summary>
	private float timeCounter = -1;

	void OnEnable()
	{
		RandomDungeonController.Instance.RegistGroupSpawnPoint(this);

		maxWaveCount = spawnData.Count;
	}

	public override void Init()
	{
        foreach (var item in spawnData)
        {
            // Counts every point in every group, since each group is spawned once.
            Module<TrialRandomDungeonManager>.Self.AddMonsterCount(item.spawnData.Count);
        }
	}

	public override void Spawn()
	{
		if(spawnData.Count > 0)
		{
			System.Random random = new System.Random();
			// A random remaining group forms this wave and is removed afterwards, so SpawnFinish
			// turns true after the last group.
			int index = random.Next(spawnData.Count);
			foreach (var sp in spawnData[index].spawnData)
			{
                if (sp == null)
                {
                    continue;
                }

				// A result of -1 means no monster for this point's type, and the point is skipped.
				int monsterId = Module<TrialRandomDungeonManager>.Self.basicRule.PickOneMonster(sp.type);
				if (monsterId != -1)
				{
	                TrialDungeonMonsterConfInfo monsterData = Module<DungeonConfCreator>.Self.RandomDungeonMonsterConfList.Find(m => m.ID == monsterId);
					if (monsterData == null)
					{
						Debug.LogError (string.Format ("monster {0} not existed!", monsterId));
						continue;
					}
					// First wave: actors appear at once, with no effect or delay.
					if(spawnData.Count == maxWaveCount)
					{
						GameObject monsterGo = sp.Spawn(monsterData.ActorID, monsterData.Faction);
						if (monsterGo != null)
						{
							Actor actor = monsterGo.GetComponent<Actor>();
							mCreatedActorList.Add(actor);
							Module<TrialRandomDungeonManager>.Self.AddMonsterActorOnly(actor, monsterData);
							actor.killEvent += MonsterBeKilledCBMethod;
						}
					}
					else
					{
						Module<EffectMgr>.Self.Create(sp.transform.position,spawnEffectId);
						Module<AudioModule>.Self.PlayEffect3D(spawnSoundId,sp.transform.position);
						// Later waves: the effect and 3D sound play now, and the actor appears
						// after spawnActorDelay.
						StartCoroutine(CreatActor(sp,monsterData));
					}
				}
			}

			spawnData.RemoveAt(index);
		}
	}

	IEnumerator CreatActor(SpawnPoint sp,TrialDungeonMonsterConfInfo monsterConf)
	{
		yield return new WaitForSeconds(spawnActorDelay);

		GameObject monsterGo = sp.Spawn(monsterConf.ActorID, monsterConf.Faction);
		if (monsterGo != null)
		{
			Actor actor = monsterGo.GetComponent<Actor>();
			mCreatedActorList.Add(actor);
			Module<TrialRandomDungeonManager>.Self.AddMonsterActorOnly(actor, monsterConf);
			actor.killEvent += MonsterBeKilledCBMethod;

			// Delayed actors turn to face the player's position.
			actor.gameRot = Quaternion.LookRotation(Module<Cyrivan.Player>.Self.GamePos - actor.gamePos);
		}
	}


	public bool SpawnFinish
	{
		get
		{
			return spawnData.Count == 0;
		}
	}

	public void MonsterBeKilledCBMethod(KillEventArg arg)
	{
        mCreatedActorList.Remove(arg.actor);
        Module<TrialRandomDungeonManager>.Self.OnKilledMonster(arg.actor);
		
		// Acts only once the whole wave is dead: with groups left the timer starts at interval,
		// otherwise OnDestroy unregisters. An interval of 0 or less never passes the timer check
		// in Update, so no further wave starts.
		if (mCreatedActorList.Count == 0)
		{
			if(!SpawnFinish)
			{
				timeCounter = interval;
			}
			else
			{
				OnDestroy();
			}
		}
	}

	void Update()
	{
		// The countdown pauses outside the Play UI state.
		if(timeCounter > 0 && UIStateMgr.Instance.currentState.type == UIStateMgr.StateType.Play)
		{
			timeCounter -= Time.deltaTime;
			if(timeCounter <= 0)
			{
				Spawn();
			}
		}
	}

	/// <summary>
	/// Called by Unity on destroy and by the kill handler after the final wave; it destroys any
	/// surviving actors and unregisters the spawner.
	/// </summary>
	public void OnDestroy()
	{
		foreach(Actor actor in mCreatedActorList)
		{
			if(actor == null)
				continue;
			
			if (ActorMgr.Instance != null) {
				ActorMgr.Instance.Destroy(actor);
			}
		}

		if (RandomDungeonController.Instance != null) {
			RandomDungeonController.Instance.UnregistGroupSpawnPoint (this);
		}
	}
}
