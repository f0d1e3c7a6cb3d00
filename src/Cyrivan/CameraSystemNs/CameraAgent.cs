/*
 * Plain snapshot of camera state (position, rotation, field of view, clip planes and named custom
 * attributes) that code can edit and blend before it reaches a real Camera. Static helpers copy
 * between an agent and a Camera and blend one agent toward another in place, linearly or with
 * position taken through a spherical interpolation about a centre.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan.CameraSystemNs
{
	public class CameraAgent
	{
		public float NearClipPlane;

		public float FarClipPlane;

		public Vector3 Position;

		public Quaternion Rotation;

		public float FieldOfView;

		public List<CameraBlenderAttribute> CustomAttributeList;

		/// <summary>
		/// The getter turns world right by Rotation. The setter replaces Rotation with the shortest
		/// turn from world right onto the value, so the previous orientation around that axis is
		/// not kept; Up works the same way.
		/// </summary>
		public Vector3 Right
		{
			get
			{
				return Rotation * Vector3.right;
			}
			set
			{
				Rotation = Quaternion.FromToRotation(Vector3.right, value);
			}
		}

		public Vector3 Up
		{
			get
			{
				return Rotation * Vector3.up;
			}
			set
			{
				Rotation = Quaternion.FromToRotation(Vector3.up, value);
			}
		}

		/// <summary>
		/// LookRotation uses world up here, so setting Forward re-levels the camera around the new
		/// direction.
		/// </summary>
		public Vector3 Forward
		{
			get
			{
				return Rotation * Vector3.forward;
			}
			set
			{
				Rotation = Quaternion.LookRotation(value);
			}
		}

		public Vector3 EulerAngles
		{
			get
			{
				return Rotation.eulerAngles;
			}
			set
			{
				Rotation = Quaternion.Euler(value);
			}
		}

		public CameraAgent()
		{
			CustomAttributeList = new List<CameraBlenderAttribute>(20);
		}

		public void LookAt(Vector3 target)
		{
			LookAt(target, Vector3.up);
		}

		public void LookAt(Vector3 target, Vector3 worldUp)
		{
			// Equal positions are skipped because a zero look direction has no defined rotation;
			// Unity's == treats vectors within a tiny distance as equal.
			if (!(target == Position))
			{
				Rotation = Quaternion.LookRotation(target - Position, worldUp);
			}
		}

		/// <summary>
		/// The attribute list is cleared and refilled rather than replaced, so it keeps its
		/// identity.
		/// </summary>
		public void CopyFrom(CameraAgent from)
		{
			Position = from.Position;
			Rotation = from.Rotation;
			FieldOfView = from.FieldOfView;
			CustomAttributeList.Clear();
			for (int i = 0; i < from.CustomAttributeList.Count; i++)
			{
				CustomAttributeList.Add(from.CustomAttributeList[i]);
			}
		}

		/// <summary>
		/// Only the five built-in values move between agent and Camera, here and in
		/// TransferToCamera; CustomAttributeList is left alone.
		/// </summary>
		public static void TransferToAgent(Camera camera, CameraAgent agent)
		{
			agent.Position = camera.transform.position;
			agent.Rotation = camera.transform.rotation;
			agent.FieldOfView = camera.fieldOfView;
			agent.NearClipPlane = camera.nearClipPlane;
			agent.FarClipPlane = camera.farClipPlane;
		}

		public static void TransferToCamera(CameraAgent agent, Camera camera)
		{
			camera.transform.position = agent.Position;
			camera.transform.rotation = agent.Rotation;
			camera.fieldOfView = agent.FieldOfView;
			camera.nearClipPlane = agent.NearClipPlane;
			camera.farClipPlane = agent.FarClipPlane;
		}

		/// <summary>
		/// Moves a toward b in place; b is not changed. Position and rotation clamp lerp to 0..1,
		/// while the other values do not. Called each frame with a fixed fraction it closes part of
		/// the remaining gap: FOV 60 toward 90 at 0.5 gives 75, then 82.5.
		/// </summary>
		public static void Lerp(CameraAgent a, CameraAgent b, float lerp)
		{
			a.Position = Vector3.Lerp(a.Position, b.Position, lerp);
			a.Rotation = Quaternion.Lerp(a.Rotation, b.Rotation, lerp);
			a.FieldOfView = Mathf.LerpUnclamped(a.FieldOfView, b.FieldOfView, lerp);
			a.NearClipPlane = Mathf.LerpUnclamped(a.NearClipPlane, b.NearClipPlane, lerp);
			a.FarClipPlane = Mathf.LerpUnclamped(a.FarClipPlane, b.FarClipPlane, lerp);
			// Only a's attributes are walked and paired by Name with b's; entries found only in b
			// are ignored. The changed value is written back at index i.
			for (int i = 0; i < a.CustomAttributeList.Count; i++)
			{
				CameraBlenderAttribute attr = a.CustomAttributeList[i];
				CameraBlenderAttribute cameraBlenderAttribute = b.CustomAttributeList.Find((CameraBlenderAttribute m) => m.Name == attr.Name);
				if (attr.IntValue.HasValue && cameraBlenderAttribute.IntValue.HasValue)
				{
					// Int values blend as floats and are truncated by the cast: 1 toward 4 at 0.5
					// gives 2.5, stored as 2.
					attr.IntValue = (int)Mathf.LerpUnclamped(attr.IntValue.Value, cameraBlenderAttribute.IntValue.Value, lerp);
				}
				if (attr.FloatValue.HasValue && cameraBlenderAttribute.FloatValue.HasValue)
				{
					attr.FloatValue = Mathf.LerpUnclamped(attr.FloatValue.Value, cameraBlenderAttribute.FloatValue.Value, lerp);
				}
				a.CustomAttributeList[i] = attr;
			}
		}

		/// <summary>
		/// Same as Lerp except that position goes through CameraUtility.SphereInterp about center.
		/// </summary>
		public static void SLerp(Vector3 center, CameraAgent a, CameraAgent b, float lerp)
		{
			a.Position = CameraUtility.SphereInterp(center, a.Position, b.Position, lerp);
			a.Rotation = Quaternion.Lerp(a.Rotation, b.Rotation, lerp);
			a.FieldOfView = Mathf.LerpUnclamped(a.FieldOfView, b.FieldOfView, lerp);
			a.NearClipPlane = Mathf.LerpUnclamped(a.NearClipPlane, b.NearClipPlane, lerp);
			a.FarClipPlane = Mathf.LerpUnclamped(a.FarClipPlane, b.FarClipPlane, lerp);
			for (int i = 0; i < a.CustomAttributeList.Count; i++)
			{
				CameraBlenderAttribute attr = a.CustomAttributeList[i];
				CameraBlenderAttribute cameraBlenderAttribute = b.CustomAttributeList.Find((CameraBlenderAttribute m) => m.Name == attr.Name);
				if (attr.IntValue.HasValue && cameraBlenderAttribute.IntValue.HasValue)
				{
					attr.IntValue = (int)Mathf.LerpUnclamped(attr.IntValue.Value, cameraBlenderAttribute.IntValue.Value, lerp);
				}
				if (attr.FloatValue.HasValue && cameraBlenderAttribute.FloatValue.HasValue)
				{
					attr.FloatValue = Mathf.LerpUnclamped(attr.FloatValue.Value, cameraBlenderAttribute.FloatValue.Value, lerp);
				}
				a.CustomAttributeList[i] = attr;
			}
		}
	}
}
