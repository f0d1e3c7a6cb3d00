/*
 * Drives a CharacterController every Update. It first turns the object toward a blend of the
 * desired facing and movement directions at a capped angular speed, then limits the velocity
 * change to maxVelocityChange while grounded, adds jump and gravity, moves the controller and
 * derives grounded from the collision flags. The desired directions, grounded, gravity and the
 * jump settings are members of CharacterMotor.
 */
using UnityEngine;

namespace Cyrivan
{
	[RequireComponent (typeof (CharacterController))]
	public class NormalCharacterMotor : CharacterMotor {
		public float maxRotationSpeed = 270;
		private bool firstframe = true;

		void OnEnable() {
			firstframe = true;
		}
		
		void UpdateFacingDirection () {
			float desiredFacingDirectionMagnitude = desiredFacingDirection.magnitude;
			// The length of desiredFacingDirection weights the blend: with a length of 0.25, the
			// locally rotated movement direction gets weight 0.75 and the facing direction 0.25
			// times its own length.
			Vector3 tmpFacingDirection = transform.rotation * desiredMovementDirection * (1 - desiredFacingDirectionMagnitude) + desiredFacingDirection * desiredFacingDirectionMagnitude;
			tmpFacingDirection = Util.ProjectOntoPlane( tmpFacingDirection, transform.up);
			tmpFacingDirection = alignCorrection*tmpFacingDirection;
			// Turning is skipped when the blended direction is shorter than 0.1.
			if (tmpFacingDirection.sqrMagnitude > 0.01f) {
				Vector3 differVec = Util.ConstantSlerp(transform.forward,tmpFacingDirection,maxRotationSpeed * Time.deltaTime);
				differVec = Util.ProjectOntoPlane(differVec, transform.up);
				Quaternion tmp = new Quaternion();
				tmp.SetLookRotation(differVec, transform.up);
				transform.rotation = tmp;
			}
		}

		void UpdateVelocity () {
			CharacterController controller = GetComponent(typeof(CharacterController)) as CharacterController;
			Vector3 tmpVelocity = controller.velocity;
			// On the first frame after enabling, the controller's leftover velocity is ignored.
			if(firstframe)
			{
				tmpVelocity = Vector3.zero;
				firstframe=false;
			}
			if (grounded) {
				tmpVelocity = Util.ProjectOntoPlane( tmpVelocity, transform.up);
			}
			Vector3 targetVelocity = tmpVelocity;
			jumping = false;
			
			if (grounded) {
				Vector3 velocityChange = desiredVelocity - tmpVelocity;
				if (velocityChange.magnitude > maxVelocityChange) {
					velocityChange = velocityChange.normalized * maxVelocityChange;
				}
				targetVelocity += velocityChange;

				if (canJump && Input.GetButton ("Jump")) {
					// Launch speed sqrt(2gh) reaches jumpHeight: gravity 20 and height 1 give
					// about 6.32.
					targetVelocity += transform.up * Mathf.Sqrt(2 * jumpHeight * gravity);
					jumping = true;
				}
			}
			
			targetVelocity += transform.up * -gravity * Time.deltaTime;
			
			if(jumping)
			{
				// On the jump frame, half of this frame's gravity step is taken back out.
				targetVelocity -= transform.up*-gravity*Time.deltaTime/2;
			}

			CollisionFlags flag = controller.Move( targetVelocity*Time.deltaTime );
			grounded = (flag & CollisionFlags.Below) != 0;
			
		}

		void Update()
		{
			UpdateFacingDirection();
			UpdateVelocity ();
		}
	}
}
