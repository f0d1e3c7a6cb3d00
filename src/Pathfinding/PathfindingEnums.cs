/*
 * Declares the pathfinding system's shared enums, callback delegates and graph interfaces: what a
 * graph can offer (node enumeration, line casts, area updates), how paths are modified and logged,
 * and the state and result values a path carries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Cyrivan.ModuleNs;
using Cyrivan.OverrideDunGenPackage;
using Cyrivan.UISystemNs;
using RensaTia;
namespace Pathfinding
{
	/// <summary>
	/// Sphere takes the implicit value 0, so the values run 0, 1, 2.
	/// </summary>
	public enum ColliderType
	{
		Sphere,
		Capsule = 1,
		Ray = 2,
	}
	public enum GraphDebugMode
	{
		Areas,
		G = 1,
		H = 2,
		F = 3,
		Penalty = 4,
		Connections = 5,
		Tags = 6,
	}
	public delegate void GraphNodeDelegate(GraphNode node);
	public delegate bool GraphNodeDelegateCancelable(GraphNode node);
	/// <summary>
	/// CanUpdateAsync returns one of these for each update object it is given.
	/// </summary>
	public enum GraphUpdateThreading
	{
		UnityThread = 0,
		SeparateThread = 1,
		SeparateAndUnityInit = 2,
	}
	public enum Heuristic
	{
		Manhattan,
		DiagonalManhattan = 1,
		Euclidean = 2,
		None = 3,
	}
	public enum HeuristicOptimizationMode
	{
		None,
		Random = 1,
		RandomSpreadOut = 2,
		Custom = 3,
	}
	public interface INavmesh
	{
		void GetNodes(GraphNodeDelegateCancelable del);
	}
	public interface IPathModifier
	{
		int Order { get; }

		void Apply(Path p);

		void PreProcess(Path p);
	}
	public interface IRaycastableGraph
	{
		/// <summary>
		/// Each overload adds one argument to the one before it: a node hint, then hit info as an
		/// out value, then a list for the trace.
		/// </summary>
		bool Linecast(Vector3 start, Vector3 end);

		bool Linecast(Vector3 start, Vector3 end, GraphNode hint);

		bool Linecast(Vector3 start, Vector3 end, GraphNode hint, out GraphHitInfo hit);

		bool Linecast(Vector3 start, Vector3 end, GraphNode hint, out GraphHitInfo hit, List<GraphNode> trace);
	}
	public interface IUpdatableGraph
	{
		void UpdateArea(GraphUpdateObject o);

		void UpdateAreaInit(GraphUpdateObject o);

		GraphUpdateThreading CanUpdateAsync(GraphUpdateObject o);
	}
	/// <summary>
	/// The values are not in neighbour-count order: Six is 2 and Eight is 1, so compare by name,
	/// not by number.
	/// </summary>
	public enum NumNeighbours
	{
		Four = 0,
		Eight = 1,
		Six = 2,
	}
	public delegate void OnGraphDelegate(NavGraph graph);
	public delegate void OnPathDelegate(Path p);
	public delegate void OnScanDelegate(AstarPath script);
	public delegate void OnScanStatus(Progress progress);
	public enum PathCompleteState
	{
		NotCalculated = 0,
		Error = 1,
		Complete = 2,
		Partial = 3,
	}
	public enum PathLog
	{
		None = 0,
		Normal = 1,
		Heavy = 2,
		InGame = 3,
		OnlyErrors = 4,
	}
	public enum PathState
	{
		Created = 0,
		PathQueue = 1,
		Processing = 2,
		ReturnQueue = 3,
		Returned = 4,
	}
	public enum RayDirection
	{
		Up = 0,
		Down = 1,
		Both = 2,
	}
}
