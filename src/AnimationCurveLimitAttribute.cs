using UnityEngine;

/// <summary>
/// Keeps a curve field inside the given range in the inspector (editor only).
/// </summary>
public class AnimationCurveLimitAttribute : PropertyAttribute
{
    public float minX;
    public float maxX;
    public float minY;
    public float maxY;

    public AnimationCurveLimitAttribute(float minX, float maxX, float minY, float maxY)
    {
        this.minX = minX;
        this.maxX = maxX;
        this.minY = minY;
        this.maxY = maxY;
    }
}
