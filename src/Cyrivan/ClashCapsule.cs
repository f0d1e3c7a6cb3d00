/*
 * Models a capsule attached to a Transform as a segment between two sphere centres plus a radius,
 * and tests it against other capsules, against segments or against points. ResetInfo must run
 * first to compute the two local centre offsets from axis, radius, heigh and offset. Update then
 * moves them into world space each frame, scales the radius by lossyScale.x and records how far
 * each centre moved since the previous Update. The capsule-versus-capsule test sweeps back along
 * that movement in steps of about one diameter so that fast motion between frames is still caught,
 * and every test reduces to the closest-point routines on segments.
 */
using UnityEngine;

namespace Cyrivan
{
	/// <summary>
	/// One contact: the two transforms involved, a contact point, a direction and a distance; the
	/// capsule collision tests here set distance to 0 on every hit.
	/// </summary>
	public class HitResult
	{
		public Transform selfTrans;
		public Transform hitTrans;
		public Vector3 hitPos;
		public Vector3 hitDir;
		public float distance;
	}
}

namespace Cyrivan.ClashDetectNs
{
	[System.Serializable]
	public class ClashCapsule
	{
		public enum AxisDir
		{
			X_Axis = 0,
			Y_Axis,
			Z_Axis,
			Inverse_X_Axis,
			Inverse_Y_Axis,
			Inverse_Z_Axis,
		}


		public Transform trans;

		public float radius = 0.2f;

		/// <summary>
		/// Full length along the axis including both caps; the centres sit at radius and heigh
		/// minus radius, so radius 0.2 and heigh 0.5 put them 0.1 apart.
		/// </summary>
		public float heigh = 0.5f;

		public Vector3 offset = Vector3.zero;

		public AxisDir axis = AxisDir.Y_Axis;




		/// <summary>
		/// World-space radius from the last Update; it stays 0 until Update has run.
		/// </summary>
		private float scaledRadius;

		private Vector3 m_CenterPos1;

		private Vector3 m_CenterPos2;

		private Vector3 m_PosOffset1;

		private Vector3 m_PosOffset2;


		/// <summary>
		/// Stays false until the first Update, so moveDir1 and moveDir2 remain zero for that frame.
		/// </summary>
		private bool lastValid = false;

		private Vector3 m_LastCenterPos1;

		private Vector3 m_LastCenterPos2;



		/// <summary>
		/// World displacement of the first centre between the last two Updates; it sets the sweep
		/// length in the capsule test and feeds hitDir.
		/// </summary>
		private Vector3 moveDir1;

		private Vector3 moveDir2;
		
			


		/// <summary>
		/// Only checks that trans is assigned; it does not tell whether ResetInfo or Update has
		/// run.
		/// </summary>
		public bool enable
		{
			get { return null != trans; }
		}
		

		public Vector3 Center1
		{
			get { return m_CenterPos1; }
		}
		
		public Vector3 Center2
		{
			get { return m_CenterPos2; }
		}

		/// <summary>
		/// Projects point onto the segment and clamps the parameter to [0,1]. Example: start
		/// (0,0,0), end (2,0,0), point (3,1,0) gives dot 6 over 4 = 1.5, clamped to 1, so end is
		/// returned; a segment with squared length under 1e-6 returns start.
		/// </summary>
		public static Vector3 ClosestPoint(Vector3 start, Vector3 end, Vector3 point)
		{
			Vector3 delStartPoint = end - start;
			float num = delStartPoint.sqrMagnitude;
			if (num < 1e-6f)
			{
				return start;
			}
			num = Mathf.Clamp01(Vector3.Dot(point - start, delStartPoint) / num);
			return start + delStartPoint * num;
		}
		
		/// <summary>
		/// Solves for the parameters i on A and j on B of the closest points of the two infinite
		/// lines, then handles each case where a parameter falls outside [0,1] by pinning an
		/// endpoint and reprojecting.
		/// </summary>
		public static void ClosestPoint(Vector3 startA, Vector3 endA, Vector3 startB, Vector3 endB, out Vector3 pointA, out Vector3 pointB)
		{
			Vector3 a = endA - startA; 
			Vector3 b = endB - startB; 

			float c = Vector3.Dot(a, b);
			float d = a.sqrMagnitude;
			float e = Vector3.Dot(startA - startB, a);
			float f = b.sqrMagnitude;
			float g = Vector3.Dot(startA - startB, b);
			float h = (f * d) - (c * c);//行列式
			// i is the parameter along A and j along B; for exactly parallel segments, or a
			// zero-length one, both numerator and h are 0, so the results are NaN.
			float i = ((c * g) - (f * e)) / h;
			float j = ((d * g) - (c * e)) / h;
			// Parallel or degenerate case: both endpoints of A are projected onto B, and whichever
			// endpoint of A lies nearer to its projection is kept.
			if (float.IsNaN(i) || float.IsNaN(j))
			{
				pointB = ClosestPoint(startB, endB, startA);
				pointA = ClosestPoint(startB, endB, endA);
				if ((pointB - startA).sqrMagnitude < (pointA - endA).sqrMagnitude)
				{
					pointA = startA;
				}
				else
				{
					pointB = pointA;
					pointA = endA;
				}
				return;
			}
			if (i < 0f)
			{
				// Both parameters fall before their starts: the two candidate pairs (startB onto
				// A, startA onto B) are compared and the closer pair wins.
				if (j < 0f)
				{
					pointA = ClosestPoint(startA, endA, startB);
					pointB = ClosestPoint(startB, endB, startA);
					if ((pointA - startB).sqrMagnitude < (pointB - startA).sqrMagnitude)
					{
						pointB = startB;
						return;
					}
					pointA = startA;
					return;
				}
				else
				{
					if (j > 1f)
					{
						pointA = ClosestPoint(startA, endA, endB);
						pointB = ClosestPoint(startB, endB, startA);
						if ((pointA - endB).sqrMagnitude < (pointB - startA).sqrMagnitude)
						{
							pointB = endB;
							return;
						}
						pointA = startA;
						return;
					}
					else
					{
						pointA = startA;
						pointB = ClosestPoint(startB, endB, startA);
						return;
					}
				}
			}
			else
			{
				if (i > 1f)
				{
					if (j < 0f)
					{
						pointA = ClosestPoint(startA, endA, startB);
						pointB = ClosestPoint(startB, endB, endA);
						if ((pointA - startB).sqrMagnitude < (pointB - endA).sqrMagnitude)
						{
							pointB = startB;
							return;
						}
						pointA = endA;
						return;
					}
					else
					{
						if (j > 1f)
						{
							pointA = ClosestPoint(startA, endA, endB);
							pointB = ClosestPoint(startB, endB, endA);
							if ((pointA - endB).sqrMagnitude < (pointB - endA).sqrMagnitude)
							{
								pointB = endB;
								return;
							}
							pointA = endA;
							return;
						}
						else
						{
							pointA = endA;
							pointB = ClosestPoint(startB, endB, endA);
							return;
						}
					}
				}
				else
				{
					// i is inside A but j falls before B, so B is pinned to startB and A is
					// reprojected toward it.
					if (j < 0f)
					{
						pointB = startB;
						pointA = ClosestPoint(startA, endA, startB);
						return;
					}
					else
					{
						if (j > 1f)
						{	
							pointB = endB;
							pointA = ClosestPoint(startA, endA, endB);
							return;
						}
						else
						{
							// Both parameters lie within their segments, so the line solution is
							// used directly.
							pointA = startA + (i * a); 
							pointB = startB + (j * b); 
							return;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Does nothing while trans is null. With Y_Axis, radius 0.2, heigh 0.5 and zero offset it
		/// gives local offsets (0,0.2,0) and (0,0.3,0); the default case covers Y_Axis.
		/// </summary>
		public void ResetInfo()
		{
			if (null == trans)
			{
				return;
			}
			
			Vector3 axisV = Vector3.up;
			switch(axis)
			{
			case AxisDir.X_Axis:
				axisV = Vector3.right;
				break;
			case AxisDir.Z_Axis:
				axisV = Vector3.forward;
				break;
			case AxisDir.Inverse_X_Axis:
				axisV = Vector3.left;
				break;
			case AxisDir.Inverse_Y_Axis:
				axisV = Vector3.down;
				break;
			case AxisDir.Inverse_Z_Axis:
				axisV = Vector3.back;
				break;
			}

			m_PosOffset1 = radius * axisV + offset;

			m_PosOffset2 = heigh * axisV - radius * axisV  + offset;
		}
		
		public void Update()
		{
			if (!enable)
			{
				return;
			}

			// Only the x scale enters the radius, and Abs keeps it positive under mirroring, while
			// TransformPoint scales the centre offsets on all axes.
			scaledRadius = Mathf.Abs(radius * trans.lossyScale.x);
			m_CenterPos1 = trans.TransformPoint(m_PosOffset1);
			m_CenterPos2 = trans.TransformPoint(m_PosOffset2);
	


			// Skipped on the first call, so no movement is computed from uninitialized last
			// positions.
			if (lastValid)
			{
				moveDir1 = m_CenterPos1 - m_LastCenterPos1;
				moveDir2 = m_CenterPos2 - m_LastCenterPos2;
			}
			
			m_LastCenterPos1 = m_CenterPos1;
			m_LastCenterPos2 = m_CenterPos2;
			
			lastValid = true;


		}

		/// <summary>
		/// Tests this capsule's centres placed at pos1 and pos2 against the other capsule's current
		/// centres; it is a hit when the closest gap is below the sum of both radii.
		/// </summary>
		bool CheckCollision(Vector3 pos1, Vector3 pos2, ClashCapsule other, out HitResult result)
		{
		
			Vector3 colliderPoint;
			Vector3 receiverPoint;
		
			ClosestPoint(pos1, pos2, other.m_CenterPos1, other.m_CenterPos2, out colliderPoint, out receiverPoint);

			Vector3 disVec = receiverPoint - colliderPoint;
			float scaledRadiuss = scaledRadius + other.scaledRadius;
			if (disVec.sqrMagnitude < scaledRadiuss * scaledRadiuss)
			{	
				result = new HitResult();
				result.selfTrans = trans;
				result.hitTrans = other.trans;
				// The contact lies along the gap in proportion to this radius: radii 0.2 and 0.3
				// with a gap of 0.4 put it 0.16 from colliderPoint.
				result.hitPos = colliderPoint +  disVec * scaledRadius / scaledRadiuss;
				result.hitDir = (moveDir1 + moveDir2 + disVec).normalized;
				result.distance = 0f;
			
				return true;
			}
					
			result = null;
			return false;
		}

		/// <summary>
		/// Treats the given segment as a line without thickness, so only this capsule's radius is
		/// compared and hitTrans is this capsule's own transform.
		/// </summary>
		public bool CheckCollision(Vector3 pos1, Vector3 pos2, out HitResult result)
		{
			Vector3 colliderPoint;
			Vector3 receiverPoint;

			ClosestPoint(m_CenterPos1, m_CenterPos2, pos1, pos2, out colliderPoint, out receiverPoint);
			
			Vector3 disVec = receiverPoint - colliderPoint;
			if (disVec.sqrMagnitude < scaledRadius * scaledRadius)
			{	
				result = new HitResult();
				result.selfTrans = trans;
				result.hitTrans = trans;
				result.hitDir =  Vector3.Normalize(pos2 - pos1);
				// Steps back along the segment direction from receiverPoint by sqrt(r² − d²), the
				// point where the segment crosses the capsule surface.
				result.hitPos = receiverPoint - result.hitDir 
					* Mathf.Sqrt(scaledRadius * scaledRadius - disVec.sqrMagnitude);
				result.distance = 0f;
				
				return true;
			}
			
      
			result = null;
			return false;
		}

		public bool CheckCollision(ClashCapsule other, out HitResult result)
		{
			// One sample per diameter of travel plus the current pose: radius 0.2 and movement 1.0
			// give floor(2.5)+1 = 3 samples, at 0, 0.4 and 0.8 back along moveDir1.
			int num1 = Mathf.FloorToInt (0.5f * moveDir1.magnitude / scaledRadius) + 1;
			int num2 = Mathf.FloorToInt (0.5f * moveDir2.magnitude / scaledRadius) + 1;
			// The end with more samples drives the loop and the other end's index is scaled to
			// match; the loop starts from the oldest position, so the first hit returned is the
			// earliest one along the path.
			if (num2 > num1)
			{
				for (int i = num2 - 1; i >= 0; i--)
				{
					// With num1 2 and num2 4, i = 3 maps to index round(2)−1 = 1 and i = 1 maps to
					// round(1)−1 = 0.
					Vector3 pos1 =  m_CenterPos1 - 
						2 *  Mathf.Clamp (Mathf.RoundToInt((i + 1f) / num2 * num1) - 1, 0, num1 - 1) * scaledRadius * moveDir1.normalized;
					Vector3 pos2 =  m_CenterPos2 - 2 * i * scaledRadius * moveDir2.normalized ;
					if (CheckCollision(pos1 , pos2 , other, out result))
					{
						return true;
					}
				}
			}
			else
			{
				for (int j = num1 - 1; j >= 0; j--)
				{
					Vector3 pos1 = m_CenterPos1 - 2 * j * scaledRadius * moveDir1.normalized;
					Vector3 pos2 = m_CenterPos2 - 2 * Mathf.Clamp (Mathf.RoundToInt((j + 1f) / num1 * num2) - 1, 0, num2 - 1) * scaledRadius * moveDir2.normalized;
					if (CheckCollision(pos1, pos2, other, out result))
					{
						return true ;
					}
				}
			}
			result = null;
			return false;
		}
		
		/// <summary>
		/// Always fills result; if trans is null the distance stays infinite and false is returned.
		/// </summary>
		public bool GetClosestPos(Vector3 pos, out HitResult result)
		{
			result = new HitResult();
			result.hitPos = Vector3.zero;
			result.hitDir = Vector3.zero;
			result.selfTrans = trans;
			result.hitTrans = trans;
			result.distance = float.PositiveInfinity;
			
			if (null != trans)
			{
	
				Vector3 tempP = ClosestPoint(m_CenterPos1, m_CenterPos2, pos);
				Vector3 tempDirV = tempP- pos;
				float dis = tempDirV.magnitude;
				
				result.hitDir = tempDirV.normalized;
				// Inside the capsule the query point itself is reported with distance 0 and true.
				if (dis < scaledRadius)
				{
					result.hitPos = pos;
					result.distance = 0f;
					return true;
				}
				
				// Outside, hitPos is the surface point facing pos and distance is the gap to it;
				// hitDir points from pos toward the axis.
				result.hitPos = tempP - result.hitDir * scaledRadius;
				result.distance = dis - scaledRadius;
				
				return false;
			}
			
			return false;
		}
	}
}
