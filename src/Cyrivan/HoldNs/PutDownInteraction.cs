/*
 * Puts a held object into this henhouse when the player triggers its target. Only items 8010002
 * and 8010003 are accepted, and any other held item produces a system tip. Nothing happens when
 * nothing is held or no slot is free.
 */
using UnityEngine;
using Cyrivan;
using Cyrivan.ItemSystem;
using Cyrivan.TipsNs;
using Cyrivan.ModuleNs;

namespace Cyrivan.HoldNs
{
	[RequireComponent(typeof(PlayerTarget))]
	[RequireComponent(typeof(HenhouseMgr))]
	public class PutDownInteraction : MonoBehaviour 
	{
		private PlayerTarget playerTarget;
		private HenhouseMgr henhouse;
		const int chickenId_0 = 8010002;
		const int chickenId_1 = 8010003;

		private void Start()
		{
			playerTarget = GetComponent<PlayerTarget>();
			henhouse = GetComponent<HenhouseMgr> ();
			playerTarget.eventor += OnHander;
        }
		private void Destroy()
		{
			if(playerTarget != null)
			{
				playerTarget.eventor -= OnHander;
			}
		}
		private void OnHander(PlayerTarget.TriggerEventArg arg)
		{
			if(Module<HoldMgr>.Self.HoldingSth && henhouse.CanPutIn())
            {
				if(Module<HoldMgr>.Self.CurHoldItemID == chickenId_0 
					|| Module<HoldMgr>.Self.CurHoldItemID == chickenId_1)
				{
					// PutIn must come before Exit, because Exit clears the held reference. Passing
					// false to Exit keeps the actor hidden at this position. EmitEvent still
					// reports the item because holdItemID survives Exit.
					henhouse.PutIn(Module<HoldMgr>.Self.behold);
					Module<HoldMgr>.Self.Exit(transform.position, false);
					Module<HoldMgr>.Self.EmitEvent();
				}
				else
				{
                    Singleton<TipsMgr>.Instance.Send(TextMgr.GetStr(100522), TipsType.System);
				}
			}
		}

        void Update()
        {
        }
	}
}
