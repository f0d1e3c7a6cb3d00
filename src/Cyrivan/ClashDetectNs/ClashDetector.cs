/*
 * Owns the attack capsules of one object and decides which registered ClashTargets they touch.
 * Targets arrive through AddTarget and wait in m_HitTriggers until a capsule test succeeds, then
 * move to m_EffectedTriggers, so a target raises onHitTrigger at most once until it is removed or
 * the detector is deactivated, which clears both lists. In LateUpdate the capsules are moved to
 * their current pose before the pending targets are tested.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Cyrivan.ClashDetectNs
{
	public class ClashDetector : MonoBehaviour
	{
		public event System.Action<ClashTarget, HitResult> onHitTrigger;

		[System.Serializable]
		public class Part
		{
			public ClashCapsule capsule;

			
			public void Init()
			{
				capsule.ResetInfo();
			}

			public void Update ()
			{
				capsule.Update();
			}
		}

		public int Faction
		{
			get { return factionProvider.GetFaction(); }
		}
		
		public Part[] attackParts;
		
		private IFactionProvider factionProvider;
		
		public bool showDebugInfo = false;
		
		private List<ClashTarget> m_HitTriggers = new List<ClashTarget>();
		private List<ClashTarget> m_EffectedTriggers = new  List<ClashTarget>();
		
		private bool m_Active = true;

		public bool active
		{
			get { return m_Active; }
		}
		
		public void SetActive(bool value)
		{
			if (m_Active == value)
			{
				return;
			}
			
			m_Active = value;
			
			if (!m_Active)
			{
				Clear();
			}
		}
		
		/// <summary>
		/// Ignores a target already in either list and tests a new one at once, so an overlap on
		/// entry fires the event right away.
		/// </summary>
		public void AddTarget(ClashTarget t)
		{
			if (!m_HitTriggers.Contains(t) && !m_EffectedTriggers.Contains(t))
			{
				if (CheckHit(t))
				{
					m_EffectedTriggers.Add(t);
				}
				else 
				{
					m_HitTriggers.Add(t);
				}
			}
		}
		
		public void RemoveTarget(ClashTarget t)
		{
			m_EffectedTriggers.Remove(t);
			m_HitTriggers.Remove(t);
		}
		
		private void Clear()
		{
			m_HitTriggers.Clear();
			m_EffectedTriggers.Clear();
		}

		/// <summary>
		/// Computes each capsule's local offsets, which must exist before the first Update places
		/// the capsules.
		/// </summary>
		private void Start() 
		{
			for (int i = 0; i < attackParts.Length; i++)
			{
				attackParts[i].Init();
			}
		}

		private void LateUpdate()
		{
			UpdatePartsInfo();

			UpdateHitState();
		}
		
		private void UpdatePartsInfo()
		{
			for (int i = 0; i < attackParts.Length; i++)
			{
				attackParts[i].Update();
			}
		}
		
		private void UpdateHitState()
		{
			if (active)
			{				
				// detecte attack part
				for (int i = m_HitTriggers.Count - 1; i >= 0; i--)
				{
					var t = m_HitTriggers[i];
					if (CheckHit(t))
					{
						m_EffectedTriggers.Add(t);
						m_HitTriggers.RemoveAt(i);
					}
				}
			}
		}
		
		private bool CheckHit(ClashTarget defenceTrigger)
		{
			HitResult tmpResult = null; 
			for (int i = 0; i < attackParts.Length; i++)
			{
				if (attackParts[i].capsule.enable)
				{
					for (int j = 0; j < defenceTrigger.defenceParts.Length; j++)
					{
						if (defenceTrigger.defenceParts[j].capsule.enable)
						{
							HitResult hit;
							if (attackParts[i].capsule.CheckCollision(defenceTrigger.defenceParts[j].capsule, out hit))
							{
								// Keeps the result with the larger distance; since every capsule
								// hit has distance 0, the first hit found is the one kept.
								if (null == tmpResult || tmpResult.distance < hit.distance )
								{
									tmpResult = hit;
								}
							}
						}
					}
				}
			}
			
			
			if (null != tmpResult)
			{
				OnHit(defenceTrigger, tmpResult);
				return true;
			}
			
			return false;
		}

		private void OnHit(ClashTarget defenceTrigger, HitResult result)
		{
			if (null != onHitTrigger)
			{
				onHitTrigger(defenceTrigger, result);
			}
		}

		public void SetFactionProvider(IFactionProvider provider)
		{
			factionProvider = provider;
		}
	}
}
