/*
 * Acts as one slot that shows a held object as its child. LayOn reparents the object's model at
 * half scale with zero local offset and enables its skinned renderer. IsEmpty checks only whether
 * layObj is set. LayOut calls Show on the stored hold without clearing layObj.
 */
using System;
using UnityEngine;
using Cyrivan.NpcRepositoryNs;
using Cyrivan.FavorSystemNs;

namespace Cyrivan.HoldNs
{
	public class LayPos : MonoBehaviour
	{
		[SerializeField]
		GameObject layObj;
		IBeHold beHold;

		public void LayOn(IBeHold hold)
		{
			if(hold != null && !hold.Equals(null))
			{
				beHold = hold;
				layObj = GameUtils.AddChild(gameObject, hold.CurHoldObj);
				layObj.transform.localPosition = Vector3.zero;
                layObj.transform.localRotation = Quaternion.identity;
				layObj.transform.localScale = .5f * Vector3.one;

				var sRender = layObj.GetComponentInChildren<SkinnedMeshRenderer>();
				if(sRender != null)
				{
					sRender.enabled = true;
                }
			}
		}

		public void LayOut()
		{
			if(beHold != null && !beHold.Equals(null))
			{
				beHold.Show();
			}
		}

		public bool IsEmpty()
		{
			return layObj == null;
		}
	}
}
