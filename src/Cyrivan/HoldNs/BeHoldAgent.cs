/*
 * Adapts an Actor to IBeHold so the hold system can pick it up, carry it and put it down. Hiding
 * adds the per-agent bf token as a visibility lock and a collider lock, claims a stop with obj,
 * and disables any PlayerTarget. Showing removes those same tokens and re-enables the target. Hide
 * and show must therefore both go through this one agent instance for the tokens to pair up.
 */
using UnityEngine;
using Cyrivan;
using Cyrivan.ActorNs;

namespace Cyrivan.HoldNs
{
	public class BeHoldAgent : IBeHold 
	{
		Actor actor;
        object obj = new object();
        BoolFalse bf = new BoolFalse();
        public BeHoldAgent(Actor _actor)
		{
			actor = _actor;
		}

		GameObject IBeHold.CurHoldObj {
			get {
				return actor != null ? actor.modelRoot : null;
			}
		}

		void IBeHold.HoldDown (Vector3 layPos, bool showOrnot)
		{
			if (actor != null) {
				// A zero layPos leaves the actor's position unchanged, and only its visibility is
				// updated.
				if(layPos != Vector3.zero)
				{
					actor.gamePos = layPos;
				}

				ShowActor(showOrnot);
			}
		}

		void IBeHold.HoldUp ()
		{
			ShowActor(false);
		}

		void IBeHold.OnUpdate (Vector3 postion)
		{
			if(actor != null)
			{
				actor.gamePos = postion;
			}
		}

        void ShowActor(bool active)
        {
			if (actor != null) 
			{
				if (!active) {
					actor.AddVisible (bf);
					actor.AddColliderLocker (bf);
					actor.ClaimStop(obj);

                    PlayerTarget tmpTarget = actor.GetComponent<PlayerTarget>();
                    if (tmpTarget != null)
                    {
                        tmpTarget.enabled = false;
                    }
                }
				else 
				{
					actor.RemoveVisible (bf);
					actor.RemoveColliderLocker (bf);
					actor.ReleaseStop (obj);

                    PlayerTarget tmpTarget = actor.GetComponent<PlayerTarget>();
                    if (tmpTarget != null)
                    {
                        tmpTarget.enabled = true;
                    }
                }
			}
        }

		void IBeHold.Show ()
		{
			ShowActor(true);
        }

    }
}
