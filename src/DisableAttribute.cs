using UnityEngine;

/// <summary>
/// Shows a field greyed out in the inspector (editor only).
/// </summary>
public class DisableAttribute : PropertyAttribute
{
}
