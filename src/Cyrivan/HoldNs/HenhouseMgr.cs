/*
 * Puts a held object into the first empty LayPos slot, and PutIn returns false when every slot is
 * taken. On destroy, each slot shows its object again.
 */
using UnityEngine;

namespace Cyrivan.HoldNs
{
	public class HenhouseMgr : MonoBehaviour 
	{
		[SerializeField]
		LayPos[] lays;
		public bool PutIn(IBeHold hold)
		{
			for (int i = 0; i < lays.Length; i++) 
			{
				if(lays[i].IsEmpty())
				{
					lays[i].LayOn(hold);
					return true;
				}
			}
			return false;
		}

		public bool CanPutIn()
		{
			for (int i = 0; i < lays.Length; i++) 
			{
				if(lays[i].IsEmpty())
				{
					return true;
				}
			}
			return false;
		}

		void OnDestroy ()
		{
			for (int i = 0; i < lays.Length; i++) 
			{
				lays[i].LayOut();
			}
		}
    }
}
