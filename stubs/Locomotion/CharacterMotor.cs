// Stand-in for the Locomotion System's CharacterMotor: the base of a character's motor, keeping
// what its mover asks for (movement, facing, velocity) and the jump and gravity settings.
using UnityEngine;

public abstract class CharacterMotor : MonoBehaviour
{
    public bool canJump = true;
    public float jumpHeight = 2f;
    public float gravity = 10f;
    public float maxVelocityChange = 10f;

    public bool grounded;
    public bool jumping;

    /// <summary>Wanted movement in the character's local space.</summary>
    public Vector3 desiredMovementDirection;

    /// <summary>Wanted facing in world space; its length weighs it against the movement.</summary>
    public Vector3 desiredFacingDirection;

    /// <summary>Wanted velocity in world space.</summary>
    public Vector3 desiredVelocity;

    /// <summary>Correction turned onto the facing, e.g. for a sloped alignment.</summary>
    public Quaternion alignCorrection = Quaternion.identity;
}
