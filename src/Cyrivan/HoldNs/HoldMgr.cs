/*
 * Tracks the single object the player holds and, while it is held, moves it to the player's
 * position every Update. Enter records the item ID, applies faction changes, gives the player a
 * matching item, hides the object and starts watching player HP. Exit reverses these steps and
 * lays the object down. Holding one of four item IDs adds faction modifier 10 to actors tagged
 * ChikenMaster and to the chicken tag. The modifiers list records the affected actors so Update
 * can drop those that later qualify for skipping. Waking up and module termination each force an
 * Exit.
 */
using System;
using System.Collections.Generic;
using Cyrivan;
using Cyrivan.ItemSystem;
using UnityEngine;
using Cyrivan.NpcRepositoryNs;
using Cyrivan.FavorSystemNs;
using Cyrivan.ActorNs;
using Cyrivan.Missions;
using Cyrivan.IndicatorNs;
using Cyrivan.InputSolutionNs;
using Cyrivan.ModuleNs;

namespace Cyrivan.HoldNs
{
	[ModuleRequire(typeof(SleepModule))]
	public class HoldMgr : UpdatableModule<HoldMgr>
	{
		/// <summary>
		/// Raised by EmitEvent with holdItemID. That field stays set after Exit, so put-down
		/// callers can fire this event after releasing the object.
		/// </summary>
		public event Action<int> putDownEvent; 
		public event Action PickUpEvent;
		private const int TooltipsTextId = 100300;

		/// <summary>
		/// holdItemID keeps the last picked item after Exit, while curHoldItemID is reset to 0
		/// there.
		/// </summary>
		int holdItemID;
		int curHoldItemID;
		IBeHold beHoloded;
		List<Actor> modifiers;

		#region modify ignore faction
		/// <summary>
		/// True only for an NPC that has repository data and a favor object whose favor is above
		/// Favor_Combat; if any of these is missing, the result is false.
		/// </summary>
		bool IsNpcIgnore(int actorId)
		{
			if(!Cyrivan.ModuleNs.Module<Cyrivan.NpcInstanceNs.NpcInstanceModule>.Self.IsNpc(actorId))
			{
				return false;
			}
			var npcData = Cyrivan.ModuleNs.Module<NpcRepository>.Self.GetNpcData (actorId);
			if(npcData == null)
			{
				return false;
			}

			var favorObj = Cyrivan.ModuleNs.Module<FavorManager>.Self.GetFavorObject (actorId);
			if(favorObj == null || favorObj.Equals(null))
			{
				return false;
			}

			return favorObj.FavorValue > npcData.Favor_Combat;
		}

        void OnHold(int id)
		{
			if(id == 8010001 
				|| id == 8010002
				|| id == 8010003
				|| id == 8010004)
			{
				// The first lambda applies the modifier and records the actor. The second lambda
				// returns false for actor 4000003 when the mission check fails, for the four
				// listed IDs, and for NPCs that IsNpcIgnore accepts. Otherwise it requires the
				// ChikenMaster tag.
				Module<ActorMgr>.Self.Traversal((Actor actor) => 
				{
					actor.AddModifierFaction(10);
					modifiers.Add(actor);

				}, (Actor actor) => 
				{
					if(actor.id == 4000003 && !Cyrivan.ModuleNs.Module<Cyrivan.Missions.MissionManager>.Self.CanEmilyChickenHit())
					{
						return false;
					}

					if(actor.id == 220601 
						|| actor.id == 220701 
						|| actor.id == 220702
						|| actor.id == 220703)
						
					{
						return false;
					}

					if (IsNpcIgnore(actor.id))
					{
						return false;
					}
				
					return actor.ContainTag ("ChikenMaster");
					
				});


				#region modify faction rules

				FactionModifier.AddModifierByTag ("chicken", 10);

				#endregion
			}
		}

		void OnExit(int id)
		{
			if(id == 8010001 
				|| id == 8010002
				|| id == 8010003
				|| id == 8010004)
			{
				// Removal covers every tagged actor, not just those in modifiers, and the list is
				// cleared afterwards.
				Module<ActorMgr>.Self.Traversal((Actor actor) => 
				{
					
					actor.RemoveModifierFaction(10);

				}, (Actor actor) => 
				{
					return actor.ContainTag ("ChikenMaster");
				});

				#region remove faction rules

				FactionModifier.RemoveModifierByTag ("chicken", 10);

				#endregion

				modifiers.Clear();
			}
		}
		#endregion

		void OnPlayerWakeup()
		{
			Exit ();
		}

		protected override void OnLoad ()
		{
			base.OnLoad ();

			// These are the same four actor IDs that OnHold excludes.
			FactionModifier.AddModifierRule (220601);
			FactionModifier.AddModifierRule (220701);
			FactionModifier.AddModifierRule (220702);
			FactionModifier.AddModifierRule (220703);

			modifiers = new List<Actor> ();

			Module<SleepModule>.Self.PlayerWakeUpBeforeArchiveEvent += OnPlayerWakeup;
		}

		protected override void OnTerminate ()
		{
			base.OnTerminate ();
			Exit ();
		}

		protected override void OnRelease ()
		{
			base.OnRelease ();

			Module<SleepModule>.Self.PlayerWakeUpBeforeArchiveEvent -= OnPlayerWakeup;
		}

		protected override void Update()
		{
			if (beHoloded != null && Module<Player>.Self.actor != null) {
				beHoloded.OnUpdate (Module<Player>.Self.GamePos);
			}

			// Runs backwards so RemoveAt keeps unvisited indexes valid. An actor loses its
			// modifier once the mission check for 4000003 fails or its favor rises above the
			// combat threshold.
			for(int i = modifiers.Count - 1; i >=0; i--)
			{
				var _actor = modifiers[i];
				if (_actor != null) 
				{
					if(_actor.id == 4000003 && !Cyrivan.ModuleNs.Module<Cyrivan.Missions.MissionManager>.Self.CanEmilyChickenHit())
					{
						
						_actor.RemoveModifierFaction(10);
						modifiers.RemoveAt(i);
						continue;
					}
					
					if (IsNpcIgnore(_actor.id))
					{
						_actor.RemoveModifierFaction(10);
						modifiers.RemoveAt(i);
						
					} 
				}
			} 
		}

		public GameObject CurHoldObj
		{
			get
			{
                return  beHoloded != null ? beHoloded.CurHoldObj : null;
			}
		}

		public IBeHold behold
		{
			get
			{
				return beHoloded;
			}
		}

		public bool HoldingSth
		{
			get
			{
				return !(beHoloded == null);
			}
		}

		public int CurHoldItemID
		{
			get
			{
				return curHoldItemID;
			}
		}

		/// <summary>
		/// Nothing here rejects a second Enter while an object is already held; PickUpInteraction
		/// checks HoldingSth before calling.
		/// </summary>
		public void Enter(int pickItemID, IBeHold _behold)
		{
			holdItemID = pickItemID;
			curHoldItemID = pickItemID;
			OnHold(curHoldItemID);
			Module<Player>.Self.HoldExtraItem (ItemObject.CreateItem(pickItemID));
			beHoloded = _behold;
			beHoloded.HoldUp ();

			if (Module<Player>.Self != null
				&& Module<Player>.Self.actor != null) 
			{
				// Subscribed here and removed in both Exit overloads, so each Enter needs a
				// matching Exit to avoid stacking handlers.
				Module<Player>.Self.actor.hpChangeEvent += OnPlayerHpChange;
			}

			if(PickUpEvent != null)
			{
				PickUpEvent();
			}
        }

		public void Exit()
		{
			if(beHoloded != null)
			{
				Module<Player>.Self.ReleaseExtraItem();

                // Lays the object one unit ahead of the player along their facing and 1.5 units
                // up.
                Vector3 layDownPos = Module<Player>.Self.GamePos + Module<Player>.Self.GameRot * Vector3.forward + Vector3.up * 1.5f; 
                beHoloded.HoldDown(layDownPos, true);
				OnExit(curHoldItemID);
				curHoldItemID = 0;
				// Once beHoloded is null, further Exit calls do nothing.
				beHoloded = null;

				if (Module<Player>.Self != null
					&& Module<Player>.Self.actor != null) 
				{
					Module<Player>.Self.actor.hpChangeEvent -= OnPlayerHpChange;
				}
            }
		}

		public void Exit(Vector3 layDownPos, bool active)
		{
			if(beHoloded != null)
			{
				Module<Player>.Self.ReleaseExtraItem();

				beHoloded.HoldDown(layDownPos, active);
				OnExit(curHoldItemID);
				curHoldItemID = 0;
				beHoloded = null;

				if (Module<Player>.Self != null
					&& Module<Player>.Self.actor != null) 
				{
					Module<Player>.Self.actor.hpChangeEvent -= OnPlayerHpChange;
				}
			}
		}

		public void EmitEvent()
		{
			if(putDownEvent != null)
			{
				putDownEvent(holdItemID);
			}
		}

		public TooltipItem GetTooltips()
		{
			if(!HoldingSth)
			{
				return null;
			}

			// Reuses the attack action's tooltip and replaces only its description.
			var tooltip = Module<PlayerActionModule>.Self.GetTooltipItem (ActionType.ActionAttack);
			tooltip.description = TextMgr.GetStr(TooltipsTextId);
			return tooltip;
		}

		private void OnPlayerHpChange (HpChangeEventArg arg)
		{
			// Each HP change has a 10 percent chance of dropping the held object.
			if (UnityEngine.Random.value  < 0.1f) {
				Exit ();
			}
		}
    }
}
