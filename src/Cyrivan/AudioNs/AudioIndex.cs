namespace Cyrivan.AudioNs
{
    /// <summary>
    /// Ids of the Audio table rows for relationship changes.
    /// </summary>
    public enum AudioIndex
    {
        UIRelationshipUp = 49,
        UIRelationshipDown = 51,
    }
}
