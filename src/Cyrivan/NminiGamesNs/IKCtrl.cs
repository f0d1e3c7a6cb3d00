/*
 * Uses inverse kinematics to drive both hands of the Animator toward target transforms while
 * ikActive is set. When active, the IK callback sets full position and rotation weights and, if
 * HandObj is assigned, places the right hand at HandObj[0] and the left hand at HandObj[1]. When
 * inactive, it sets every weight to zero so animation alone moves the hands. DestroyScripe removes
 * this component from its object.
 */
using UnityEngine;

namespace Cyrivan.NminiGamesNs
{
	public class IKCtrl:MonoBehaviour
	{
		protected Animator animator;
		[SerializeField]
		public bool ikActive;

		[SerializeField]
		public Transform[] HandObj;
		[SerializeField]
		private GameObject modelObj;

		
		public GameObject ModeRoot
		{
			get		
			{	
				return modelObj;					
			}
		}

		public bool IsIkActive
		{
			get	{	return ikActive;	}
		}


		void Start () 
		{
			animator = GetComponent<Animator>();
		}

		public void DestroyScripe()
		{
			// Looks up the component by its type name.
			Object obj = gameObject.GetComponent ("IKCtrl");
			Destroy(obj);
		}

		void OnAnimatorIK()
		{
			if(animator)
			{
				if(ikActive)
				{
					animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 1);
					animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 1);
					animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 1);
					animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, 1);
					
					// HandObj needs at least two entries, with the right-hand target first.
					if(HandObj != null)
					{
						animator.SetIKPosition(AvatarIKGoal.RightHand, HandObj[0].position);
						animator.SetIKRotation(AvatarIKGoal.RightHand, HandObj[0].rotation);
						
						animator.SetIKPosition(AvatarIKGoal.LeftHand, HandObj[1].position);
						animator.SetIKRotation(AvatarIKGoal.LeftHand, HandObj[1].rotation);
					}
				}
				else          
				{
					animator.SetIKPositionWeight(AvatarIKGoal.RightHand,0);
					animator.SetIKRotationWeight(AvatarIKGoal.RightHand,0); 
					animator.SetIKPositionWeight(AvatarIKGoal.LeftHand,0);
					animator.SetIKRotationWeight(AvatarIKGoal.LeftHand,0); 
				}
			}
		}

	}
}
