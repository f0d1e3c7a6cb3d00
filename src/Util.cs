using UnityEngine;

/// <summary>
/// The game's small helpers, in the global namespace where every caller finds them.
/// ProjectOntoPlane and ConstantSlerp came in with the Locomotion System's motor
/// (NormalCharacterMotor).
/// </summary>
public static partial class Util
{
    /// <summary>
    /// The part of v that lies in the plane with the given normal.
    /// </summary>
    public static Vector3 ProjectOntoPlane(Vector3 v, Vector3 normal)
    {
        return Vector3.ProjectOnPlane(v, normal);
    }

    /// <summary>
    /// Turns from towards to by at most angle degrees, e.g. 90 degrees apart with angle 30 gives
    /// a third of the way.
    /// </summary>
    public static Vector3 ConstantSlerp(Vector3 from, Vector3 to, float angle)
    {
        float full = Vector3.Angle(from, to);
        return full <= angle ? to : Vector3.Slerp(from, to, angle / full);
    }

    /// <summary>
    /// The squared length of v; with ignoreY only its ground part counts (a distance on the map).
    /// </summary>
    public static float SqrMagnitude(Vector3 v, bool ignoreY = false)
    {
        if (ignoreY)
        {
            v.y = 0f;
        }
        return v.sqrMagnitude;
    }
}
