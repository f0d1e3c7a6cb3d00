/*
 * Drives a rolling rock: each physics step pushes its rigidbody along its own direction of motion
 * and applies a constant pull. When the rock meets the player's actor, it applies damage through
 * the clash resolver and knocks the player back. Start adds a Rigidbody if there is none and moves
 * the object to the GearSystem layer.
 */
using UnityEngine;
using Cyrivan;
using Cyrivan.ActorNs;
using Cyrivan.ModuleNs;

namespace Cyrivan.GearSystem
{
    public class RollRock : MonoBehaviour
    {
        [Header("直接伤害")]
        [SerializeField]
        float dmg;
        [Header("伤害系数")]
        [SerializeField]
        float atkFactor = 1f;
        [Header("石头攻击力")]
        [SerializeField]
        float attack = 10;
        [SerializeField]
        Vector3 gravityForce = Vector3.down * 9;
        [SerializeField]
        float acceleration = 10;
        [SerializeField]
        float backForce = 2;
        [SerializeField]
        float backMinTime = 0.5f;
        [SerializeField]
        string backAnimation;

        Rigidbody rig;

        void Start()
        {
            rig = GetComponent<Rigidbody>();
            if (rig == null)
            {
                rig = gameObject.AddComponent<Rigidbody>();
            }
            gameObject.layer = Layers.GearSystem;
        }

        private void FixedUpdate()
        {
            // ForceMode.Acceleration ignores mass. The normalized-velocity term keeps speeding the
            // rock up along its current heading. At zero velocity, normalized gives zero, so only
            // gravityForce acts.
            rig.AddForce(gravityForce + rig.velocity.normalized * acceleration, ForceMode.Acceleration);
        }

        void OnTriggerEnter(Collider other)
        {
            Actor actor = other.GetComponent<Actor>();
            if (!actor) return;
            // Only the player's actor is hurt and knocked back. The knockback, scaled by
            // backForce, points opposite the actor's own facing rather than away from the rock.
            if (Module<Player>.Self.actor != actor) return;

            // 手动进行伤害计算
            Dmg(actor);

            // 强制击飞受击者
            actor.RequestForceMove(-actor.transform.forward * backForce, backAnimation, backMinTime);
        }

        /// <summary>
        /// Builds an attacker from attack with zero critical and arguments from atkFactor and dmg,
        /// resolves them against the receiver's sufferer data and applies the result with no source
        /// actor.
        /// </summary>
        void Dmg(Actor receiver)
        {
            // 攻击者属性
            ClashNs.Clasher attacker = new ClashNs.Clasher {
                atk = attack,
                critical = 0,
            };

            // 伤害计算参数
            ClashNs.ClashArg arg = new ClashNs.ClashArg
            {
                attackFactor = atkFactor,
                dmg = dmg,
            };

            // 进行伤害计算
            ClashNs.HpChange hpChange = ClashNs.ClashResolver.Do(attacker, arg, receiver.GetClashSufferer());

            // 为接受者加载伤害结果
            receiver.HpChange(null, hpChange, null);

        }
    }
}
