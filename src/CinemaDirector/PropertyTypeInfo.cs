/*
 * Value types a property can be classified as; Color, not None, is zero, so an unset field reads
 * as Color.
 */
namespace CinemaDirector
{
    public enum PropertyTypeInfo
    {
        Color,
        Double,
        Float,
        Int,
        Long,
        None,
        Quaternion,
        Vector2,
        Vector3,
        Vector4
    }
}
