/*
 * Targets name the point shots hit; shooters name where shots start and their way when aimed at
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Cyrivan.UISystemNs;
using RensaTia;
namespace Cyrivan.ProjectileNs
{
	public interface IShootable
	{
		Vector3 GetHitPos();
	}
	public interface IShooter
	{
		Vector3 GetPos();

		Vector3 GetDefaultDir();
	}
	public enum ProjectileType
	{
		Trajectory,
		AutoTrace = 1,
		Max = 2,
	}
}
