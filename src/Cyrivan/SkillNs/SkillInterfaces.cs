/*
 * Contracts between skills and the actors they pass between. A castable is asked about friendship,
 * clash data, its shooting point and transforms. A receivable takes damage, buffs and forced
 * moves. Both share the animation, position and validity calls of ISkillable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Cyrivan.ACT;
using Cyrivan.BuffNs;
using Cyrivan.ClashDetectNs;
using Cyrivan.ClashNs;
using Cyrivan.ProjectileNs;
using Cyrivan.RegionNs;
using Cyrivan.UISystemNs;
using RensaTia;
namespace Cyrivan.SkillNs
{
	public enum DmgResult
	{
		None = 0,
		Success = 1,
		Failed = 2,
	}
	public interface ISkillCastable : ISkillable
	{
		bool IsFriend(ISkillReceivable receiver);

		void AddComboHit();

		Clasher GetClashClasher();

		/// <summary>
		/// Projectile accepts null here and falls back to the caster's GetPos.
		/// </summary>
		IShooter GetShooter();

		void SetRegion(Region region);

		Vector3 InverseTransformPoint(Vector3 pos);

		Vector3 TransformDirection(Vector3 dir);

		Transform GetAttachTarget(string boneName);

		void Damaged(ISkillReceivable[] receivers);

		void ActivateClashDetector(bool value);

		Transform GetTransform();
	}
	public interface ISkillEffect
	{
		object Create(int id);

		void Dispose(object effect);
	}
	public interface ISkillReceivable : ISkillable
	{
		Sufferer GetClashSufferer();

		void ApplyHpChange(ISkillCastable caster, HpChange hpChange, HitResult hitInfo);

		void ApplyBuff(ISkillCastable caster, BuffItem buffItem);

		/// <summary>
		/// Projectile accepts null here and aims at GetPos instead.
		/// </summary>
		IShootable GetShootable();

		ClashTarget GetClashTarget();

		int GetFactionId();

		void ForcedMove(Vector3 initVelocity, string animation, float minTime);

		int GetMatId();

		/// <summary>
		/// para defaults to null, so implementations must accept a call made without parameters.
		/// </summary>
		void TryDoAction(ACType type, ACTPara para = null);
	}
	public interface ISkillable
	{
		ISkillEffect GetEffectPlayer();

		void PlayeAnimation(string animationName);

		void StopAnimation(string animationName);

		Vector3 GetPos();

		/// <summary>
		/// Skill and Projectile check this before striking or calling onHit, and skip receivers
		/// that return false.
		/// </summary>
		bool IsValide();
	}
	public enum SkillModType
	{
		ExSpecial = 0,
		ExDamage = 1,
		Max = 2,
	}
}
