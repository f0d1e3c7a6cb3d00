/*
 * Evaluates a cubic Bezier curve from four public control points and intersects it with a plane.
 * GetPos first calls RefreshParams, which rebuilds the power-form coefficients only when a control
 * point differs from its cached copy, and then evaluates the cubic. IntersectWithPlane builds its
 * own cubic from the control points on each call and hands it to a solver.
 */
using UnityEngine;
using System;
using Cyrivan.Maths;
using Cyrivan;
namespace Cyrivan.Bezier
{
	[Serializable]
	public sealed class BezierObject
	{
		public Vector3 point0;
		public Vector3 point1;
		public Vector3 point2;
		public Vector3 point3;
		
		/// <summary>
		/// Control points as they were at the last coefficient rebuild; RefreshParams and IsChanged
		/// detect edits by comparing against them.
		/// </summary>
		Vector3 _p0,_p1,_p2,_p3;
		/// <summary>
		/// Power-form coefficients, so that B(t) = A t^3 + B t^2 + C t + point0; at t = 1 they sum
		/// with point0 to point3.
		/// </summary>
		Vector3 AParam;
		Vector3 BParam;
		Vector3 CParam;

		public BezierObject()
		{
			
		}

		public BezierObject(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3) 
		{
			point0 = p0;
			point1 = p1;
			point2 = p2;
			point3 = p3;
		}
			
		/// <summary>
		/// Example: points at x = 0, 1, 2, 3 give C.x = 3, B.x = 0 and A.x = 0, so t = 0.5 yields x
		/// = 1.5.
		/// </summary>
		public Vector3 GetPos(float t) 
		{
			RefreshParams();
	
			float tempp2 = t * t;
			float tempp3 = tempp2 * t;
			
			float x = AParam.x * tempp3 + BParam.x * tempp2 + CParam.x * t + this.point0.x;
			float y = AParam.y * tempp3 + BParam.y * tempp2 + CParam.y * t + this.point0.y;
			float z = AParam.z * tempp3 + BParam.z * tempp2 + CParam.z * t + this.point0.z;
			return new Vector3(x, y, z);
		}

        /// <summary>
        /// Only reports an edit; it does not rebuild the coefficients.
        /// </summary>
        public bool IsChanged()
        {
            if (point0 != _p0 || point1!=_p1 || point2!=_p2 || point3!=_p3)
            {
                return true;
            }
            return false;
        }

		private void RefreshParams()
		{
			if (point0!= _p0 || point1!=_p1 || point2!=_p2 || point3!=_p3) 
			{

				CParam.x = 3.0f * (point1.x - this.point0.x);
				BParam.x = 3.0f * (point2.x - point1.x) - CParam.x;
				AParam.x = -this.point0.x + 3.0f * point1.x - 3.0f * point2.x + point3.x;

				CParam.y = 3.0F * (point1.y - this.point0.y);
				BParam.y = 3.0F * (point2.y - point1.y) - CParam.y;
				AParam.y = -this.point0.y + 3.0F * point1.y - 3.0F * point2.y + point3.y;
	
				CParam.z = 3.0f * (point1.z - this.point0.z);
				BParam.z = 3.0f * (point2.z - point1.z) - CParam.z;
				AParam.z = -this.point0.z + 3.0f * point1.z - 3.0f * point2.z + point3.z;
				
				_p0 = point0;
				_p1 = point1;
				_p2 = point2;
				_p3 = point3;
			}
		}

        public float[] IntersectWithPlane(Vector3 normal, Vector3 p)
        {
            float nx, ny, nz;
            Vector3 n = normal;
            float d = -Vector3.Dot(n, p), tp0, tp1, tp2, tp3;

            nx = n.x; ny = n.y; nz = n.z;
            tp0 = nx * point0.x + ny * point0.y + nz * point0.z;
            tp1 = nx * point1.x + ny * point1.y + nz * point1.z;
            tp2 = nx * point2.x + ny * point2.y + nz * point2.z;
            tp3 = nx * point3.x + ny * point3.y + nz * point3.z;
            float aParam1, bParam1, cParam1;

            aParam1 =-tp0 + 3.0f * tp1 - 3.0f * tp2 + tp3;
            bParam1 = 3.0f*tp0-6 * tp1 + 3 * tp2; 
            cParam1 = -3f*tp0+3.0f * tp1; 

            // Adding d as the constant term makes the cubic equal n·B(t) + d, so its roots are
            // curve parameters where the curve meets the plane n·x + d = 0; nothing here limits
            // them to 0..1.
            float dt = tp0 + d;
            return Maths.Maths.SolveCubicEquation(aParam1, bParam1, cParam1, dt);
        }
	}
}
