using UnityEngine;

namespace CydaLin.Tween
{
    public enum WrapMode
    {
        Once,
    }

    public enum PlayMode
    {
        Forward,
    }

    /// <summary>
    /// Which kind of colour the property is, e.g. Emission for "_EmissionColor".
    /// </summary>
    public enum MaterialType
    {
        Emission,
    }

    /// <summary>
    /// One material of a renderer and the colour property to drive on it.
    /// </summary>
    [System.Serializable]
    public class MaterialProperty
    {
        public Renderer renderer;
        public int materialIndex;
        public MaterialType materialType;
        public string propertyName;
    }
}
