namespace UnityEngine.PostProcessing
{
    /// <summary>
    /// Use this attribute to set a getter and setter for your parameter
    /// </summary>
    public sealed class GetSetAttribute : PropertyAttribute
    {
        /// <summary>
        /// Name of the property used as getter and setter for the field.
        /// </summary>
        public readonly string name;
        /// <summary>
        /// Change flag left for editor code; nothing here sets it.
        /// </summary>
        public bool dirty;

        public GetSetAttribute(string name)
        {
            this.name = name;
        }
    }

    /// <summary>
    /// Use this attribute to set a minimum value for your parameter
    /// </summary>
    public sealed class MinAttribute : PropertyAttribute
    {
        public readonly float min;

        public MinAttribute(float min)
        {
            this.min = min;
        }
    }

    /// <summary>
    /// Use this attribute to use a tracball widget instead of the default Vector field
    /// </summary>
    public sealed class TrackballAttribute : PropertyAttribute
    {
        /// <summary>
        /// Name of the method given to the trackball widget.
        /// </summary>
        public readonly string method;

        public TrackballAttribute(string method)
        {
            this.method = method;
        }
    }

    /// <summary>
    /// Marker attribute with no data.
    /// </summary>
    public sealed class TrackballGroupAttribute : PropertyAttribute
    {
        public TrackballGroupAttribute()
        {
        }
    }
}
