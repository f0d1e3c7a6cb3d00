// Stand-in for Unity's image-effect attributes (ImageEffectOpaque,
// ImageEffectAllowedInSceneView): markers with no effect here.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ImageEffectOpaque : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ImageEffectAllowedInSceneView : Attribute
    {
    }
}
