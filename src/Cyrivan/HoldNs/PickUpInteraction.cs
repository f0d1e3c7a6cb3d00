/*
 * Lets the player pick up this object's actor through its PlayerTarget. The target is disabled
 * while the player already holds an extra item. A trigger starts holding with pickID only when
 * HoldMgr holds nothing, wrapping the actor in a new BeHoldAgent.
 */
using UnityEngine;
using Cyrivan;
using Cyrivan.ActorNs;
using Cyrivan.ItemSystem;
using Cyrivan.ModuleNs;

namespace Cyrivan.HoldNs
{
	[RequireComponent(typeof(PlayerTarget))]
	public class PickUpInteraction : MonoBehaviour 
	{
		[Header("道具ID")]
		[SerializeField]
		private int pickID;

		private PlayerTarget playerTarget;

		private void Start()
		{
			playerTarget = GetComponent<PlayerTarget>();
			playerTarget.eventor += OnHander;
			playerTarget.SetTargetEnableCb(() => 
			{
				if(Module<Player>.Self.HasExtraHoldItem())
				{
					return false;
				}
				return true;
			});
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
			if(!Module<HoldMgr>.Self.HoldingSth)
            {
				var actor = GetComponent<Actor>();
				Module<HoldMgr>.Self.Enter(pickID, new BeHoldAgent(actor));
			}
		}
	}
}
