/*
 * Defines a region as a vertical band of `height` units above and below this object, over an
 * outline given by `pointsArray`. `IsInRange` tests a transform against both the band and the
 * outline. `OnDrawGizmos` draws each outline edge at the band's top and bottom, with verticals
 * joining them, and turns red when `testComparePoint` lies inside.
 */
using UnityEngine;
using Fenbemex;

namespace Cyrivan.PKSystemNs
{
	public class AudienceArea : MonoBehaviour 
	{
		public Transform testComparePoint;
		public float height = 4.0f;
		public Transform[] pointsArray;

		/// <summary>
		/// Returns false for a null transform. Otherwise all three tests must pass. For example,
		/// with this object at y 10 and height 4, a point at y 14 passes the band test and one at y
		/// 14.1 fails it.
		/// </summary>
		public bool IsInRange(Transform comparePoint)
		{
			if (comparePoint != null)
			{
				bool isContain = true;
				isContain &= ((comparePoint.position.y <= (transform.position.y + height)));
				isContain &= ((comparePoint.position.y >= (transform.position.y - height)));
					// The outline test is `FenbemexMathHelper.IsConcaveContain2D` over
					// `pointsArray`, combined with the band tests by AND.
					isContain &= ((FenbemexMathHelper.IsConcaveContain2D(pointsArray, comparePoint)));
				if (isContain)
				{
					return true;
				}
			}
			return false;
		}
		
		void OnDrawGizmos()
		{
			if (pointsArray == null)
			{
				return;
			}

			if (testComparePoint != null && IsInRange(testComparePoint))
			{
				Gizmos.color = Color.red;
			}
			
			for (int i = 0; i < pointsArray.Length; i++)
			{
				Transform curPoint = pointsArray[i];
				// The modulo closes the outline, so the last point is paired with the first.
				Transform nextPoint = pointsArray[(i + 1) % pointsArray.Length];

				// An edge is skipped when either of its end points is null, so one missing point
				// removes two edges from the drawing.
				if (curPoint == null)
				{
					continue;
				}
				if (nextPoint == null)
				{
					continue;
				}

				Vector3 lowLeft = curPoint.position;
				Vector3 lowRight = nextPoint.position;
				Vector3 upLeft = curPoint.position;
				Vector3 upRight = nextPoint.position;
				lowLeft.y = transform.position.y - height;
				lowRight.y = transform.position.y - height;
				upLeft.y = transform.position.y + height;
				upRight.y = transform.position.y + height;
				
				Gizmos.DrawLine(lowLeft, lowRight);
				Gizmos.DrawLine(upLeft, upRight);
				Gizmos.DrawLine(lowLeft, upLeft);
				Gizmos.DrawLine(lowRight, upRight);
			}

			Gizmos.color = Color.clear;
		}
	}
}
