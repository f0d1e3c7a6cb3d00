using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan.DungeonModuleNs
{
    /// <summary>
    /// The rule a trial run is played under (the table's game_rules): when a floor's exit opens,
    /// how many revivals are left, and for timed rules the clock.
    /// </summary>
    public abstract class TRD_Rule
    {
        public int reviveCount;

        protected bool finished;

        /// <summary>
        /// Seconds from the player's death to the revival or the run's end, while the death plays.
        /// </summary>
        const float DeathTime = 3f;

        Vector3 startPos;
        Quaternion startRot;

        /// <summary>
        /// The floor is built and the player stands at its start.
        /// </summary>
        public virtual void InitRule(int reviveMaxCount)
        {
            reviveCount = reviveMaxCount;
            finished = false;
            startPos = Module<Player>.Self.GamePos;
            startRot = Module<Player>.Self.GameRot;
        }

        public virtual void Update()
        {
        }

        public virtual void Clear()
        {
        }

        /// <summary>
        /// The last floor is cleared: the rule stops.
        /// </summary>
        public virtual void FinishLevel()
        {
            finished = true;
        }

        /// <summary>
        /// With a life left one is spent and the player comes back at the rebirth point of the last
        /// room entered that allows it (else the floor's start), the floor's monsters recovered and
        /// its triggers reverted; with none the run fails and the player goes back to the main
        /// scene, as when the time is up.
        /// </summary>
        public virtual void PlayerKilled()
        {
            if (reviveCount > 0)
            {
                reviveCount--;
                Singleton<TaskRunner>.Instance.RunDelayTask(DeathTime, false, Rebirth);
            }
            else
            {
                Singleton<TaskRunner>.Instance.RunDelayTask(DeathTime, false, Fail);
            }
        }

        void Rebirth()
        {
            TrialRandomDungeonManager mgr = Module<TrialRandomDungeonManager>.Self;
            Player player = Module<Player>.Self;
            RD_RoomInfo room = mgr.controller.RebirthRoom;
            player.Revive(1f, 1f);
            if (room != null && room.rebirthPoint != null)
            {
                player.GamePos = room.rebirthPoint.position;
                player.GameRot = room.rebirthPoint.rotation;
            }
            else
            {
                player.GamePos = startPos;
                player.GameRot = startRot;
            }
            mgr.RecoverAllMonster();
            mgr.RevertAllTrigger();
        }

        void Fail()
        {
            Module<Player>.Self.Revive(1f, 1f);
            Module<ScenarioNs.ScenarioModule>.Self.LoadScenario("Main");
        }

        /// <summary>
        /// Every monster of the floor killed opens the exit.
        /// </summary>
        public virtual void CheckNextDoorOpen()
        {
            TrialRandomDungeonManager mgr = Module<TrialRandomDungeonManager>.Self;
            if (finished || mgr.KilledMonsterCount < mgr.MaxMonsterCount)
            {
                return;
            }
            if (mgr.nextFloorEntrance != null)
            {
                mgr.nextFloorEntrance.OpenTheEntrance();
            }
            mgr.SetNextFloorOpen();
        }

        public virtual void OnKilledMonster(MonsterData md)
        {
        }

        public virtual void ShowUI()
        {
        }

        public virtual bool HasLimitedTime()
        {
            return false;
        }
    }

    public class TRD_Rule_KillAllMonster : TRD_Rule
    {
    }

    /// <summary>
    /// Kill every monster before the clock runs out; bonus items add time. When the time is up the
    /// run ends and the player is sent back to the main scene.
    /// </summary>
    public class TRD_Rule_KillAllMonsterInTime : TRD_Rule_KillAllMonster
    {
        /// <summary>
        /// Seconds a floor allows.
        /// </summary>
        public const float FloorTime = 300f;

        public float LeftTime { get; private set; }

        public override void InitRule(int reviveMaxCount)
        {
            base.InitRule(reviveMaxCount);
            LeftTime = FloorTime;
        }

        public void AddBonusTime(float bonusTime)
        {
            LeftTime += bonusTime;
        }

        public override void Update()
        {
            if (finished || LeftTime <= 0)
            {
                return;
            }
            LeftTime -= UnityEngine.Time.deltaTime;
            if (LeftTime <= 0)
            {
                LeftTime = 0;
                Module<ScenarioNs.ScenarioModule>.Self.LoadScenario("Main");
            }
        }

        public override bool HasLimitedTime()
        {
            return true;
        }
    }

    public static class TRD_RuleController
    {
        public static TRD_Rule GenRule(TrialRandomDungeonRuleData ruleData)
        {
            if ((ruleData.gameRule & (int)GameRule.KillMonsterInTime) != 0)
            {
                return new TRD_Rule_KillAllMonsterInTime();
            }
            return new TRD_Rule_KillAllMonster();
        }
    }
}
