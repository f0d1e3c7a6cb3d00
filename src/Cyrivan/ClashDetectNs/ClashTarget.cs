/*
 * Holds the defence capsules that ClashDetector tests against and moves them to the object's
 * current pose in LateUpdate, after Start has initialized each of them. Setting active also
 * toggles the Collider on this object, which controls whether trigger events reach
 * ActorClashDetector. Faction is read through the provider given to SetFactionProvider.
 */
using UnityEngine;

namespace Cyrivan.ClashDetectNs
{
	public class ClashTarget : MonoBehaviour
	{
		[System.Serializable]
		public class Part
		{
			public string name;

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

		public Part[] defenceParts;
		
		private bool m_Active = true;

		public bool active
		{
			
			get { return m_Active; }
			// Does nothing when the value is unchanged; without a Collider only the flag changes.
			set
				{
					if (m_Active == value)
					{
						return;
					}
					
					m_Active = value;
					
					Collider coll = GetComponent<Collider>();
					if (null != coll)
					{
						coll.enabled = m_Active;
					}
				}

		}

		public int Faction
		{
			get { return factionProvider.GetFaction(); }
		}
		
		private IFactionProvider factionProvider;

		public bool showDebugInfo = false;
		
		private void Start() 
		{
			for (int i = 0; i < defenceParts.Length; i++)
			{
				defenceParts[i].Init();
			}
		}
		
		private void LateUpdate()
		{
			UpdatePartsInfo();
		}
		
		private void UpdatePartsInfo()
		{
			for (int i = 0; i < defenceParts.Length; i++)
			{
				defenceParts[i].Update();
			}
		}
		
		public void SetFactionProvider(IFactionProvider provider)
		{
			factionProvider = provider;
		}
	}
}
